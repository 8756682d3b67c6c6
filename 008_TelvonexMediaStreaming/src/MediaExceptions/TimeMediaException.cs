/*
 * Sealed MediaException subtype, excluded from coverage, message only.
 */
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions; 

[ExcludeFromCodeCoverage]
public sealed class TimeMediaException : MediaException
{
    public TimeMediaException(string message) : base(message) { }
}
