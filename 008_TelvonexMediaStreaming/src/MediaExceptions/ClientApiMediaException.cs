/*
 * Sealed MediaException subtype, excluded from coverage, holding a message and optionally an inner
 * exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class ClientApiMediaException : MediaException
{
	public ClientApiMediaException(string message) : base(message) { }

	public ClientApiMediaException(string message, Exception exception) : base(message, exception) { }
}
