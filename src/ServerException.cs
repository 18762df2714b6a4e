/*
 * The error a PlayerIO service raises when the server answers with an error message instead of the
 * reply it waited for; the message carries the server's text.
 */
using System;

internal sealed class ServerException : Exception
{
    public ServerException(string message) : base(message)
    {
    }
}
