/*
 * A bool-valued TypedValue: it holds one flag, exposes it both typed and as a boxed object, and
 * reports ValueKind.Bool. It can be cloned or filled from another TypedValue of many kinds.
 * ConvertFrom is where other kinds become a flag, each through System.Convert.ToBoolean.
 */
using System;
using UnityEngine;

internal sealed class BoolVariable : TypedValue
{
  bool value;

  public bool GetBoolValue()
  {
    return this.value;
  }

  public void SetBoolValue(bool newValue)
  {
    this.value = newValue;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public override object GetValue2()
  {
    return this.GetBoolValue();
  }

  [System.Runtime.CompilerServices.SpecialName]
  public override void SetValue2(object newValue)
  {
    // Convert.ToBoolean follows the framework rules: a number is true when it is non-zero, a
    // string must parse as true or false, and a null object gives false.
    this.SetBoolValue(System.Convert.ToBoolean(newValue));
  }

  [System.Runtime.CompilerServices.SpecialName]
  public override ValueKind GetTypeCode()
  {
    return ValueKind.Bool;
  }

  public override TypedValue ConvertFrom(TypedValue source)
  {
    // The source's value type is taken over before the switch, so it is already set even when an
    // unsupported kind makes the switch throw.
    this.SetValueType(source.GetValueType());
    switch (source.GetTypeCode())
    {
    case ValueKind.Bool:
      this.SetBoolValue(((BoolVariable)source).GetBoolValue());
      break;
    // Each case casts source to the class that matches its kind code; a source whose code and
    // class disagree raises InvalidCastException here.
    case ValueKind.NativePointer:
      this.SetBoolValue(System.Convert.ToBoolean(((NativePointerValue)source).GetValue()));
      break;
    case ValueKind.CountValue:
      this.SetBoolValue(System.Convert.ToBoolean(((CountValue)source).GetValue()));
      break;
    case ValueKind.CountVariable:
      this.SetBoolValue(System.Convert.ToBoolean(((CountVariable)source).GetValue()));
      break;
    case ValueKind.Distance:
      this.SetBoolValue(System.Convert.ToBoolean(((DistanceValue)source).GetValue()));
      break;
    case ValueKind.ULong:
      this.SetBoolValue(System.Convert.ToBoolean(((ULongValue)source).GetValue()));
      break;
    case ValueKind.Byte:
      this.SetBoolValue(System.Convert.ToBoolean(((ByteValue)source).GetUShortValue()));
      break;
    case ValueKind.IntPtr:
      this.SetBoolValue(System.Convert.ToBoolean(((IntPtrValue)source).GetHandle()));
      break;
    case ValueKind.Point:
      this.SetBoolValue(System.Convert.ToBoolean(((PointVariable)source).GetValue()));
      break;
    case ValueKind.Object:
      this.SetBoolValue(System.Convert.ToBoolean(((ObjectValue)source).GetObject()));
      break;
    case ValueKind.SByte:
      this.SetBoolValue(System.Convert.ToBoolean(((SByteValue)source).GetValue()));
      break;
    case ValueKind.Integer:
      this.SetBoolValue(System.Convert.ToBoolean(((IntegerValue)source).GetValue()));
      break;
    case ValueKind.Flag:
      this.SetBoolValue(System.Convert.ToBoolean(((FlagValue)source).GetValue()));
      break;
    // Any kind not listed ends in ArgumentOutOfRangeException rather than a default flag.
    default:
      throw new System.ArgumentOutOfRangeException();
    }

    return this;
  }

  public override TypedValue Clone()
  {
    // The copy gets the same flag and value type as a new, separate instance.
    BoolVariable copy = new BoolVariable();
    copy.SetBoolValue(this.value);
    copy.SetValueType(this.GetValueType());
    return copy;
  }
}
