/*
 * Pairs a texture icon with a text label as plain data.
 */
using Svelto.Utilities;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class LabeledIcon
{
    public Texture2D Icon;
    public string Label;
}
