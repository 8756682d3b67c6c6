/*
 * Holds an exception's type name, message and stack trace as plain strings, all set once by the
 * constructor.
 */
using System;

namespace Telvonex.Remoting.Private.Serializing.Dtos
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
