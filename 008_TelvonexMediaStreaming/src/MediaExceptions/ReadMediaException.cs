/*
 * Sealed MediaException subtype, excluded from coverage, holding a message and optionally an inner
 * exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class ReadMediaException : MediaException
{
	public ReadMediaException(string message) : base(message) { }
	public ReadMediaException(string errorMessage, Exception innerException) : base(errorMessage, innerException) { }
}
