/*
 * Sealed MediaException subtype, excluded from coverage, holding a message and optionally an inner
 * exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class CodeErrorMediaException : MediaException
{
	public CodeErrorMediaException(string message) : base(message) { }

	public CodeErrorMediaException(string message, Exception exception) : base(message, exception) { }
}
