/*
 * Sends exceptions across the connection as an ExceptionDto of type name, message and stack trace,
 * and rebuilds a local exception from one on receipt. Mobile sync connections get only the short
 * type name and no stack trace. Other connections get the assembly-qualified name and the stack
 * trace, so the receiver can load the same type. A type that cannot be recreated becomes a
 * FaultException<Exception> whose message holds the remote type and message.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.ServiceModel;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
    internal class ExceptionDtoConverter : IDtoConverter
    {
        public Type TryGetDtoType(Type originalType)
        {
            if (typeof(Exception).IsAssignableFrom(originalType))
                return typeof(ExceptionDto);

            return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            if (originalObject == null) return null;
            return ToExceptionDto((Exception)originalObject, context);
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            if (dtoObject == null) return null;
            return ToException((ExceptionDto)dtoObject);
        }

        private static ExceptionDto ToExceptionDto(Exception e, DataContext context)
        {
            // Only the InnerException of an AggregateException is sent; any further inner
            // exceptions are dropped.
            var exception = e is AggregateException ? e.InnerException : e;

            string exceptionType;
            string stackTrace = null;
            if (context.ConnectionType == ConnectionType.MobileSyncGet || context.ConnectionType == ConnectionType.MobileSyncPost)
            {
                exceptionType = exception.GetType().Name;
            }
            else
            {
                exceptionType = exception.GetType().AssemblyQualifiedName;
                stackTrace = exception.StackTrace;
            }

            var message = exception.Message;

            return new ExceptionDto(exceptionType, message, stackTrace);
        }

        private static Exception ToException(ExceptionDto exceptionDto)
        {
            // This gives null for a short mobile name or for a type that cannot be loaded. It then
            // falls back to a FaultException<Exception>.
            var exceptionType = Type.GetType(exceptionDto.Type);
            var message = exceptionDto.Message;
            var stackTrace = exceptionDto.StackTrace;

            // Create local exception of same type
            var exception = TryCreateException(exceptionType, message);
            if (exception == null)
            {
                Log.Warn("Exception type thrown on server not available on client side: " + exceptionType);
                // A null type concatenates as empty, so the message "boom" gives " : boom".
                var serverException = new Exception(exceptionType + " : " + message);
                exception = new FaultException<Exception>(serverException, serverException.Message);
            }
            SetRemoteStackTrace(exception, stackTrace);
            return exception;
        }

        private static Exception TryCreateException(Type exceptionType, string message)
        {
            try
            {
                // Tries the (string message) constructor first, then a parameterless one, which
                // loses the message. Only MissingMethodException is caught, so an exception thrown
                // inside a constructor still propagates.
                if (exceptionType != null)
                    return (Exception)Activator.CreateInstance(exceptionType, message);
            }
            catch (MissingMethodException)
            {
                try
                {
                    if (exceptionType != null)
                        return (Exception)Activator.CreateInstance(exceptionType);
                }
                catch (MissingMethodException){	}
            }

            return null;
        }

        private static void SetRemoteStackTrace(Exception exception, string stackTrace)
        {
            // Writes the server stack trace into the runtime's private remote-stack-trace field.
            // Where that field does not exist, the lookup gives null and nothing is set.
            FieldInfo remoteStackTraceField = typeof(Exception).GetField("_remoteStackTraceString", BindingFlags.Instance | BindingFlags.NonPublic);
            remoteStackTraceField?.SetValue(exception, stackTrace);
        }
    }
}
