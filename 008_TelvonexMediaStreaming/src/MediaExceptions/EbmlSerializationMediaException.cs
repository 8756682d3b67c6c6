/*
 * Sealed MediaException subtype, excluded from coverage, that takes only a message.
 */
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class EbmlSerializationMediaException : MediaException
{
	public EbmlSerializationMediaException(string message) : base(message) { }
}
