/*
 * Maps a call parameter, given its declared type and its value, to a RoutableValue.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Serialization;
using System.Text.Json.Nodes;
using Telvonex.Core.Contracts;
using System.ServiceModel;
using Telvonex.Remoting.Private.Common;
using System;

namespace Telvonex.Remoting.Client.Private.Routing
{
    internal interface IRoutableParameterService
    {
        RoutableValue ResolveParameter(Type parameterType, object parameterValue);
    }
}
