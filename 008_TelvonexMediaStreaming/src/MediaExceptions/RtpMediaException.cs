/*
 * Sealed MediaException subtype, excluded from coverage; its inner exception, when given, must
 * itself be a MediaException.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class RtpMediaException : MediaException
{
	public RtpMediaException(string message) : base(message) { }

	public RtpMediaException(string message, MediaException exception) : base(message, exception) { }
}
