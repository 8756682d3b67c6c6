/*
 * Declares one method that maps a parameter's type and value to a RoutableValue.
 */
using System;

namespace Telvonex.Remoting.Connection.ClientSide.Routing
{
    internal interface IRoutableParameterService
    {
        RoutableValue ResolveParameter(Type parameterType, object parameterValue);
    }
}
