/*
 * Unsealed MediaException, excluded from coverage, so it can be subclassed; it can be built empty,
 * with a message, or with a message and inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public class UnsupportedVideoCodecMediaException : MediaException
{
	public UnsupportedVideoCodecMediaException() : base() { }

	public UnsupportedVideoCodecMediaException(string errorMessage) : base(errorMessage) { }

	public UnsupportedVideoCodecMediaException(string errorMessage, Exception innerException) : base(errorMessage, innerException) { }
}
