#!/usr/bin/env python3
"""Rewrites src/Pending.props: builds src/Game.csproj, leaves out each file of src/ that has a
compile error, and builds again until the rest compiles. Errors in stubs/ stop it.
Run from the project's root: python3 tools/pending.py [folder]
With a folder, it builds the Game.csproj there (a copy that includes src/ and stubs/ by absolute
paths) and writes that folder's Pending.props instead, so that builds can run side by side."""
import os, re, subprocess, sys

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SRC = os.path.join(ROOT, 'src')
PROJ = os.path.abspath(sys.argv[1]) if len(sys.argv) > 1 else SRC
PROPS = os.path.join(PROJ, 'Pending.props')
ERROR = re.compile(r'^(.*?\.cs)\(\d+,\d+\): error ([A-Z]+\d+)', re.M)


def write(pending):
    at = (lambda p: p) if PROJ == SRC else (lambda p: os.path.join(SRC, p))
    lines = ''.join(f'    <Compile Remove="{at(p)}" />\n' for p in sorted(pending))
    with open(PROPS, 'w') as f:
        f.write(f'<Project>\n  <ItemGroup>\n{lines}  </ItemGroup>\n</Project>\n')


def build():
    out = subprocess.run(['dotnet', 'build', PROJ, '-clp:ErrorsOnly', '-nologo'],
                         capture_output=True, text=True).stdout
    return {os.path.relpath(os.path.abspath(os.path.join(SRC, f)), SRC) for f, _ in ERROR.findall(out)}, out


pending = set()
write(pending)
while True:
    failed, out = build()
    stubs = [f for f in failed if f.startswith('..')]
    if stubs:
        sys.exit('errors outside src/:\n' + '\n'.join(l for l in out.splitlines() if '.cs(' in l and '/src/' not in l.split('(')[0])[:6000])
    if not failed:
        break
    pending |= failed
    write(pending)
    print(f'{len(failed)} files left out, {len(pending)} in all', flush=True)
total = sum(1 for d, _, fs in os.walk(SRC) if '/obj' not in d and '/bin' not in d for f in fs if f.endswith('.cs'))
print(f'{total - len(pending)} of {total} files compile')
