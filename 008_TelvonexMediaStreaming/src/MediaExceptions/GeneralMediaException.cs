/*
 * Sealed MediaException subtype, excluded from coverage; JpegFrameParser throws it for bad image
 * sizes and timestamp order, gap or drift.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class GeneralMediaException : MediaException
{
	public GeneralMediaException() {}

	public GeneralMediaException(string message) : base(message) { }

	public GeneralMediaException(string message, Exception innerException) : base(message, innerException) { }
}
