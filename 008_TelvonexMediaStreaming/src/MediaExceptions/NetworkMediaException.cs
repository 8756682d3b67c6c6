/*
 * Sealed MediaException subtype, excluded from coverage; an inner exception can only be an
 * IOException or another NetworkMediaException, and a parameterless form exists.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;


namespace Telvonex.MediaStreaming.MediaExceptions; 

[ExcludeFromCodeCoverage]
public sealed class NetworkMediaException : MediaException 
{
    public NetworkMediaException() { }

    public NetworkMediaException(string message) : base(message) { }

    public NetworkMediaException(string message, IOException inner) : base(message, inner) { }

    public NetworkMediaException(string message, NetworkMediaException inner) : base(message, innerException: inner) { }
}
