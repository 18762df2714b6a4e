/*
 * Value type holding an identifier, a list of labels and a set of flags, written only by the
 * constructor through private setters and read through getters.
 */
using System.Collections.Generic;

internal struct MachineTagInfo
{
    private uint identifier;
    private List<string> labels;
    private uint flags;

    /// <summary>
    /// The this() call zeroes every field first, which C# requires before a struct constructor may
    /// call instance methods. The label list is stored by reference, so its contents can still
    /// change through the caller's list.
    /// </summary>
    public MachineTagInfo(uint identifier, List<string> labels, uint flags) : this()
    {
        SetIdentifier(identifier);
        SetLabels(labels);
        SetFlags(flags);
    }

    public uint GetIdentifier()
    {
        return identifier;
    }

    private void SetIdentifier(uint value)
    {
        identifier = value;
    }

    public List<string> GetLabels()
    {
        return labels;
    }

    private void SetLabels(List<string> value)
    {
        labels = value;
    }

    public uint GetFlags()
    {
        return flags;
    }

    private void SetFlags(uint value)
    {
        flags = value;
    }
}
