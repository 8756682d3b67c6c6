/*
 * Sealed MediaException subtype, excluded from coverage, built from a message alone or from a
 * message and the exception that caused it.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class WriteMediaException : MediaException
{
	public WriteMediaException(string message) : base(message) { }
	public WriteMediaException(string errorMessage, Exception innerException) : base(errorMessage, innerException) { }
}
