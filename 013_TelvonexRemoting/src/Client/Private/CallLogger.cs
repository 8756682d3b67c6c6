/*
 * Reports whether a call's method carries ReduceLoggingAttribute directly; attributes on
 * overridden members are not looked at because inherit is false.
 */
using System.Reflection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Server.Attributes;

namespace Telvonex.Remoting.Client.Private;

internal static class CallLogger
{
    public static bool ShouldReduceLogging(MethodCall methodCall)
    {
        var methodInfo = methodCall.MethodInfo;
        if (methodInfo == null)
        {
            return false;
        }

        return methodInfo.GetCustomAttributes(false).Any(a => a is ReduceLoggingAttribute);
    }
}
