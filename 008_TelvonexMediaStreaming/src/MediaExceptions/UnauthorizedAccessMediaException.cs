/*
 * Sealed MediaException subtype, excluded from coverage, holding a message and optionally an inner
 * exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class UnauthorizedAccessMediaException : MediaException {

	public UnauthorizedAccessMediaException(string message) : base(message) { }

	public UnauthorizedAccessMediaException(string message, Exception inner) : base (message, inner) { }
}
