/*
 * Declares a plain exception type with the usual empty, message, and message-plus-inner-exception
 * constructors, each passing its arguments to Exception.
 */
using System;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public class InvalidRegistryValueException : Exception
    {
            public InvalidRegistryValueException()
        {
        }

        public InvalidRegistryValueException(string message)
            : base(message)
        {
        }

        public InvalidRegistryValueException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
