/*
 * The error logged when the PlayerIO session waited too long for a client or a connection.
 */
using System;

internal sealed class art : Exception
{
    public art(string message) : base(message)
    {
    }
}
