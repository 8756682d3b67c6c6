/*
 * Carries an exception as three strings, its type name, message and stack trace, so it can be
 * passed on without the exception object itself, and all three are fixed at construction.
 */
using System;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class ExceptionDto
    {
        public ExceptionDto(string type, string message, string stackTrace)
        {
            Type = type;
            Message = message;
            StackTrace = stackTrace;
        }

        public string Type { get; private set; }
        public string Message { get; private set; }
        public string StackTrace { get; private set; }
    }
}
