/*
 * Exception whose message is a string resolved from a numeric key.
 */
using System;

internal sealed class InitializationException : Exception
{
	public InitializationException() : base(StringResolver.ResolveString(85263480))
	{
	}
}
