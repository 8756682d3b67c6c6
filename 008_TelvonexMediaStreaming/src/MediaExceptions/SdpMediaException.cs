/*
 * Sealed MediaException subtype, excluded from coverage, message only.
 */
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class SdpMediaException : MediaException
{
	public SdpMediaException(string message) : base(message) { }
}
