/*
 * Holds three unsigned integers as public mutable fields. Because it is a class, every reference
 * to one instance sees the same values.
 */
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable

#pragma warning restore
internal sealed class UintTriple
{
    public uint First;
    public uint Second;
    public uint Third;
}
