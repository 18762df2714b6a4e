#!/usr/bin/env python3
"""Rewrites src/Pending.props: builds src/Game.csproj, leaves out each file of src/ that has a
compile error, and builds again until the rest compiles. Errors in stubs/ stop it. Then does the
same for the test files, in tests/Game.Tests/Pending.props.
Run from the project's root: python3 tools/pending.py [folder]
With a folder, it builds the Game.csproj there (a copy that includes src/ and stubs/ by absolute
paths) and writes that folder's Pending.props instead, so that builds can run side by side."""
import os, re, subprocess, sys

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SRC = os.path.join(ROOT, 'src')
TESTS = os.path.join(ROOT, 'tests', 'Game.Tests')
PROJ = os.path.abspath(sys.argv[1]) if len(sys.argv) > 1 else SRC
ERROR = re.compile(r'^(.*?\.cs)\(\d+,\d+\): error ([A-Z]+\d+)', re.M)


def write(props, pending, at):
    lines = ''.join(f'    <Compile Remove="{at(p)}" />\n' for p in sorted(pending))
    with open(props, 'w') as f:
        f.write(f'<Project>\n  <ItemGroup>\n{lines}  </ItemGroup>\n</Project>\n')


def settle(proj, folder, at, count):
    """Leaves out the files of folder that fail in proj until proj builds; returns how many."""
    props = os.path.join(proj, 'Pending.props')
    pending = set()
    write(props, pending, at)
    while True:
        out = subprocess.run(['dotnet', 'build', proj, '-clp:ErrorsOnly', '-nologo'],
                             capture_output=True, text=True).stdout
        failed = {os.path.relpath(os.path.abspath(f), folder) for f, _ in ERROR.findall(out)}
        outside = [f for f in failed if f.startswith('..')]
        if outside:
            sys.exit('errors outside ' + folder + ':\n' + '\n'.join(
                l for l in out.splitlines() if '.cs(' in l and not l.startswith(folder))[:6000])
        if not failed:
            break
        pending |= failed
        write(props, pending, at)
        print(f'{len(failed)} files left out, {len(pending)} in all', flush=True)
    total = sum(1 for d, _, fs in os.walk(folder) if '/obj' not in d and '/bin' not in d
                for f in fs if f.endswith('.cs'))
    print(f'{total - len(pending)} of {total} {count} compile')


settle(PROJ, SRC, (lambda p: p) if PROJ == SRC else (lambda p: os.path.join(SRC, p)), 'files')
if PROJ == SRC:
    settle(TESTS, TESTS, lambda p: p, 'test files')
