/*
 * Sealed MediaException subtype, excluded from coverage, created only from a message.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class EndOfMediaException : MediaException
{
	public EndOfMediaException(string message) : base(message) { }
}
