/*
 * Sealed MediaException subtype, excluded from coverage; JpegFrameParser throws it when a later
 * image's size differs from the first.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class ParseMediaException : MediaException
{
	public ParseMediaException(string message) : base(message) { }

	public ParseMediaException(string message, Exception innerException) : base(message, innerException) { }
}
