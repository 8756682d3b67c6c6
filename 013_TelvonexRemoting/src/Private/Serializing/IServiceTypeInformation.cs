/*
 * Looks up a service's Type by service name.
 */
using System;

namespace Telvonex.Remoting.Private.Serializing 
{
    interface IServiceTypeInformation
    {
        Type TryGetServiceType(string serviceName);
    }
}
