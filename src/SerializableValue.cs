/*
 * Abstract base for a value that subclasses read, write and compare, with a Type that callers set
 * and read back to record what the value holds.
 */
using System;
using Svelto.ECS;
using UnityEngine;

internal abstract class SerializableValue : ReadOnlyBinding
{
    private Type objectType;

    public abstract object ReadValue();
    public abstract void WriteValue(object value);
    public abstract bool IsSameAs(SerializableValue other);

    protected SerializableValue()
    {
    }

    public Type GetObjectType()
    {
        return objectType;
    }

    public void SetObjectType(Type type)
    {
        objectType = type;
    }
}
