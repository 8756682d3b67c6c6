/*
 * Sealed MediaException subtype, excluded from coverage, created only from a message.
 */
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class InterleaverQueueExceededMediaException : MediaException
{
	public InterleaverQueueExceededMediaException(string message) : base(message) { }
}
