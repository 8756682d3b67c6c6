/*
 * Sealed MediaException subtype, excluded from coverage; its optional inner exception must be a
 * MediaException, so other failures need wrapping first.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions; 

[ExcludeFromCodeCoverage]
public sealed class RtspMediaException : MediaException 
{
    public RtspMediaException(string message) : base(message) { }

    public RtspMediaException(string message, MediaException exception) : base(message, exception) { }
}
