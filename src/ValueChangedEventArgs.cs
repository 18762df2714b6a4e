/*
 * Event data carrying one integer value, set at construction.
 */
using System;

internal sealed class ValueChangedEventArgs : EventArgs
{
    public int Value;

    public ValueChangedEventArgs(int pN)
    {
        Value = pN;
    }
}
