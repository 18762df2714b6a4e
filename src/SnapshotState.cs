/*
 * A typed value that holds a reference to another TypedValue and reports the Snapshot kind.
 */
using System;

class SnapshotState : ReadOnlyBinding
{
    TypedValue target;

    public TypedValue GetTarget()
    {
        return target;
    }

    public void SetTarget(TypedValue value)
    {
        target = value;
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Snapshot;
    }

    /// <summary>
    /// The value type is copied before the kind is checked, so a non-Snapshot input changes the
    /// value type and then throws ArgumentOutOfRangeException.
    /// </summary>
    public override TypedValue ConvertFrom(TypedValue value)
    {
        SetValueType(value.GetValueType());

        ValueKind kind = value.GetTypeCode();

        if (kind == ValueKind.Snapshot)
            SetTarget(((SnapshotState)value).GetTarget());
        else
            throw new ArgumentOutOfRangeException();

        return this;
    }

    /// <summary>
    /// The copy points at the same target object rather than a copy of it.
    /// </summary>
    public override TypedValue Clone()
    {
        SnapshotState copy = new SnapshotState();
        copy.SetTarget(GetTarget());
        copy.SetValueType(GetValueType());

        return copy;
    }
}
