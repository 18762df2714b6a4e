/*
 * The error logged when the PlayerIO session waited too long for a client or a connection.
 */
using System;

internal sealed class SessionTimeoutException : Exception
{
    public SessionTimeoutException(string message) : base(message)
    {
    }
}
