/*
 * Unsealed MediaException, excluded from coverage, so it can be subclassed; it can be built empty,
 * with a message, or with a message and inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public class UnsupportedAudioCodecMediaException : MediaException
{
	public UnsupportedAudioCodecMediaException() : base() { }

	public UnsupportedAudioCodecMediaException(string errorMessage) : base(errorMessage) { }

	public UnsupportedAudioCodecMediaException(string errorMessage, Exception innerException) : base(errorMessage, innerException) { }
}
