/*
 * Exception whose message is always the same resolved string.
 */
using System;

sealed class ServiceException : Exception
{
    public ServiceException() : base(StringResolver.ResolveString(85314904))
    {
    }
}
