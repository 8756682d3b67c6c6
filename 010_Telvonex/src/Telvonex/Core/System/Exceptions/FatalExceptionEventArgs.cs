using System;

namespace Telvonex.Core.System.Exceptions
{
    /// <summary>
    /// Defines parameters available as context to subscribers of the <see cref="EventHandlingCrashManager.FatalException"/> event.
    /// </summary>
    public class FatalExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="FatalExceptionEventArgs"/>
        /// </summary>
        /// <param name="exception">Fatal Exception</param>
        public FatalExceptionEventArgs(Exception exception)
        {
            // Stores the exception as given; a null value is not rejected.
            Exception = exception;
        }

        /// <summary>
        /// Fatal Exception
        /// </summary>
        public Exception Exception { get; }
    }
}
