/*
 * Sealed MediaException subtype, excluded from coverage, that carries a message and optionally the
 * exception that caused it.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class ByteSerializationMediaException : MediaException
{
	public ByteSerializationMediaException(string message) : base(message) { }

	public ByteSerializationMediaException(string message, Exception innerException) : base(message, innerException) { }
}
