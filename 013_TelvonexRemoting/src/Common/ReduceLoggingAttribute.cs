/*
 * Unsealed marker attribute with no members, allowed only on methods.
 */
using System;

namespace Telvonex.Remoting.Common
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ReduceLoggingAttribute : Attribute
    {
    }
}
