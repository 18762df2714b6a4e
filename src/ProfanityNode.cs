/*
 * ProfanityNode: one letter in ProfanityFilter's tree of listed words, with the letters that may
 * follow it; terminator marks the end of a listed word. ProfanityAlternative: a character (key)
 * typed in place of a letter of the list (alt).
 */
using System.Collections.Generic;

internal sealed class ProfanityNode
{
    public readonly char ch;
    public readonly List<ProfanityNode> children = new List<ProfanityNode>();
    public bool terminator;

    public ProfanityNode(char ch)
    {
        this.ch = ch;
    }
}

internal sealed class ProfanityAlternative
{
    public readonly char key;
    public readonly char alt;

    public ProfanityAlternative(char key, char alt)
    {
        this.key = key;
        this.alt = alt;
    }
}
