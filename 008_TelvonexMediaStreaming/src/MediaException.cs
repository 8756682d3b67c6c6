using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Only code in this assembly can derive from it, because its constructors are private
    /// protected.
    /// </summary>
    public abstract class MediaException : Exception
    {
        private protected MediaException()
        {
        }
        private protected MediaException(string message) : base(message)
        {
        }

        private protected MediaException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
