/*
 * Exception type with the four usual constructors. The protected one rebuilds it from
 * `SerializationInfo`, as base `Exception` does.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class UnauthorizedException : Exception
{
	public UnauthorizedException()
	{
	}

	public UnauthorizedException(string message) : base(message)
	{
	}

	public UnauthorizedException(string message, Exception inner) : base(message, inner)
	{
	}

	protected UnauthorizedException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
