/*
 * Sealed MediaException subtype, excluded from coverage, that can be created empty, with a
 * message, or with a message and inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions; 

[ExcludeFromCodeCoverage]
public sealed class ContactMediaException : MediaException
{
    public ContactMediaException() {}

    public ContactMediaException(string message) : base(message) {}

    public ContactMediaException(string message, Exception inner) : base(message, inner) {}
}
