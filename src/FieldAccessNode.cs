/*
 * A typed value that carries a payload object and a reflected field. ConvertFrom and Clone copy
 * both between nodes.
 */
using System;
using System.Reflection;

internal sealed class FieldAccessNode : ReadOnlyBinding
{
    private object _payload;
    private FieldInfo _targetField;

    public object GetPayload()
    {
        return _payload;
    }

    public void SetPayload(object payload)
    {
        _payload = payload;
    }

    public FieldInfo GetTargetField()
    {
        return _targetField;
    }

    public void SetTargetField(FieldInfo targetField)
    {
        _targetField = targetField;
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.FieldAccess;
    }

    public override TypedValue ConvertFrom(TypedValue value)
    {
        // The value type is taken before the kind check, so a rejected value still changes it
        // before the exception is thrown.
        SetValueType(value.GetValueType());
        ValueKind kind = value.GetTypeCode();
        if (kind == ValueKind.FieldAccess)
        {
            SetPayload(((FieldAccessNode)value).GetPayload());
            SetTargetField(((FieldAccessNode)value).GetTargetField());
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    public override TypedValue Clone()
    {
        // The clone shares the same payload object and FieldInfo; only the references are copied.
        FieldAccessNode clone = new FieldAccessNode();
        clone.SetPayload(_payload);
        clone.SetTargetField(_targetField);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
