/*
 * Exception thrown when writing ASF media fails, with an optional inner exception that carries the
 * underlying cause.
 */
using System;
namespace Telvonex.MediaStreaming.MediaExceptions;
public sealed class AsfWriteMediaException : MediaException
{
    public AsfWriteMediaException(string message) : base(message)
    {
    }
    public AsfWriteMediaException(string errorMessage, Exception innerException) : base(errorMessage, innerException)
    {
    }
}
