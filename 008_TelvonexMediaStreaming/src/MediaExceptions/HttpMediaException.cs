/*
 * Sealed MediaException subtype, excluded from coverage, holding a message and optionally an inner
 * exception of any type.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions; 

[ExcludeFromCodeCoverage]
public sealed class HttpMediaException : MediaException
{
    public HttpMediaException(string message) : base(message) { }

    public HttpMediaException(string message, Exception inner) : base(message, inner) { }
}
