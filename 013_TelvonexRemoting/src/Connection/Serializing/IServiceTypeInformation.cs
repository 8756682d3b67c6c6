/*
 * Looks up a service Type by its service name.
 */
using System;

namespace Telvonex.Remoting.Connection.Serializing
{
	internal interface IServiceTypeInformation
	{
		Type TryGetServiceType(string serviceName);
	}
}
