/*
 * Declares a service registry that publishes under an address, looks up by name, adds local
 * services, and removes one or all.
 */
namespace Telvonex.Remoting.Private.ServerSide.Private
{
	using Telvonex.Remoting.Common;
	using System;

	internal interface IPublishedServices
	{
		void Publish(IService service, Uri serviceUri);

		IService TryGetPublished(String serviceName);

		Type TryGetServiceType(String serviceName);

		void AddLocal(IService service);

		void RemoveAll();

		void Remove(Uri uri);
	}
}
