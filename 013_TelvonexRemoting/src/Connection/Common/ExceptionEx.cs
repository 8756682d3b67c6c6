/*
 * Invokes the non-public Exception method InternalPreserveStackTrace on the given exception by
 * name through reflection.
 */
using System;
using System.Reflection;

namespace Telvonex.Remoting.Connection.Common
{
    internal static class ExceptionEx
    {
        public static void PreserveStackTrace(this Exception exception)
        {
            typeof (Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(exception, null);
        }
    }
}
