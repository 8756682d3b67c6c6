/*
 * Turns a parameter's declared type and value into a RoutableValue.
 */
using System;

namespace Telvonex.Remoting.Private.ClientSide.Routing 
{
    interface IRoutableParameterService
    {
        RoutableValue ResolveParameter(Type parameterType, object parameterValue);
    }
}
