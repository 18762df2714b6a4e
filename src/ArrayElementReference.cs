/*
 * Lets one slot of an array be read and written as a SerializableValue. The setters choose the
 * array and the index, and ReadValue and WriteValue go to Array.GetValue and Array.SetValue on
 * that slot at each call, so they see any later change to the array.
 */
using System;

internal class ArrayElementReference : SerializableValue
{
    private Array items;
    private long index;

    public Array GetItems()
    {
        return items;
    }

    public void SetItems(Array value)
    {
        items = value;
    }

    public long GetIndex()
    {
        return index;
    }

    public void SetIndex(long value)
    {
        index = value;
    }

    public override object ReadValue()
    {
        return items.GetValue(index);
    }

    public override void WriteValue(object value)
    {
        items.SetValue(value, index);
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.ArrayElement;
    }

    /// <summary>
    /// Copies the array, index and object type from another array element reference and returns
    /// this. Any other kind of source throws ArgumentOutOfRangeException, but the value type has
    /// already been copied by then.
    /// </summary>
    public override TypedValue ConvertFrom(TypedValue source)
    {
        SetValueType(source.GetValueType());
        ValueKind kind = source.GetTypeCode();

        if (kind == ValueKind.ArrayElement)
        {
            ArrayElementReference other = (ArrayElementReference)source;
            SetItems(other.GetItems());
            SetIndex(other.GetIndex());
            SetObjectType(other.GetObjectType());
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    /// <summary>
    /// The copy shares the same array instance, so a write through either reference lands in the
    /// same slot.
    /// </summary>
    public override TypedValue Clone()
    {
        ArrayElementReference copy = new ArrayElementReference();
        copy.SetItems(items);
        copy.SetIndex(index);
        copy.SetObjectType(GetObjectType());
        copy.SetValueType(GetValueType());
        return copy;
    }

    /// <summary>
    /// Two references match only with the same index and the very same array instance; an equal
    /// array with the same contents does not count. A value of another type makes the cast throw.
    /// </summary>
    public override bool IsSameAs(SerializableValue value)
    {
        ArrayElementReference other = (ArrayElementReference)value;
        if (GetIndex() == other.GetIndex())
        {
            return ReferenceEquals(GetItems(), other.GetItems());
        }
        return false;
    }
}
