/*
 * Sealed MediaException subtype, excluded from coverage, that always carries an integer StatusCode
 * with its message and optionally an inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class ServerMediaException : MediaException
{
	public ServerMediaException(string message, int statusCode) : base(message) => StatusCode = statusCode;

	public ServerMediaException(string message, int statusCode, Exception innerException) : base(message, innerException) => StatusCode = statusCode;

	public int StatusCode { get; }
}
