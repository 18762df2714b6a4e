/*
 * Holds a native handle (IntPtr) script value of kind IntPtr: the untyped accessors cast to and
 * from a boxed IntPtr, Clone copies value and value type, and ConvertFrom takes IntPtr and Object
 * sources or widens the signed integer kinds to a handle. Unknown kinds throw
 * ArgumentOutOfRangeException.
 */
using System;

internal sealed class IntPtrValue : TypedValue
{
    private IntPtr _handle;

    public IntPtr GetHandle()
    {
        return _handle;
    }

    public void SetHandle(IntPtr handle)
    {
        _handle = handle;
    }

    public override object GetValue2()
    {
        return GetHandle();
    }

    public override void SetValue2(object value)
    {
        SetHandle((IntPtr)value);
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.IntPtr;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.IntPtr:
                SetHandle(((IntPtrValue)other).GetHandle());
                break;
            case ValueKind.NativePointer:
                SetHandle(new IntPtr(((NativePointerValue)other).GetValue()));
                break;
            case ValueKind.CountValue:
                SetHandle(new IntPtr(((CountValue)other).GetValue()));
                break;
            case ValueKind.Object:
                SetHandle((IntPtr)((ObjectValue)other).GetObject());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        IntPtrValue copy = new IntPtrValue();
        copy.SetHandle(_handle);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
