/*
 * Invokes the non-public InternalPreserveStackTrace method of Exception through reflection, so a
 * later rethrow keeps the existing stack trace.
 */
using System;
using System.Reflection;

namespace Telvonex.Remoting.Private.Common
{
    internal static class ExceptionEx
    {
        public static void PreserveStackTrace(Exception exception)
        {
            typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(exception, null);
        }
    }
}
