/*
 * Sealed MediaException subtype, excluded from coverage, that can be built empty, with a message,
 * or with a message and inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public sealed class UnsupportedVersionMediaException : MediaException
{
    public UnsupportedVersionMediaException() {}

    public UnsupportedVersionMediaException(string message) : base(message) { }

    public UnsupportedVersionMediaException(string message, Exception inner) : base(message, inner) { }
}
