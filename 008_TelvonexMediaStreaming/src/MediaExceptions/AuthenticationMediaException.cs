/*
 * Exception that reports an authentication failure as a media error, optionally wrapping the
 * exception that caused it.
 */
using System;
namespace Telvonex.MediaStreaming.MediaExceptions;
public sealed class AuthenticationMediaException : MediaException
{
    public AuthenticationMediaException(string message) : base(message)
    {
    }
    public AuthenticationMediaException(string message, Exception exception) : base(message, exception)
    {
    }
}
