/*
 * Keeps two registries behind one lock. Services published under unique URIs are looked up by a
 * service name that must end the URI's text. Local services are looked up by their service type.
 * RemoveAll and Remove affect only the published set, so local services stay registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Private.ServerSide.Private;

namespace Telvonex.Remoting.Private.ServerSide.Private
{
    [SingleInstance]
    internal class PublishedServices : IPublishedServices, ILocalServer
    {
        private readonly object syncRoot = new object();

        private readonly Dictionary<Uri, IService> externalServices = new Dictionary<Uri, IService>();
        private readonly List<IService> localServices = new List<IService>();

        public void Publish(IService service, Uri serviceUri)
        {
            lock (syncRoot)
            {
                // A second publish under the same URI throws rather than replacing the first
                // service.
                if (externalServices.ContainsKey(serviceUri))
                    throw new InvalidOperationException("Service path already published " + serviceUri);

                externalServices[serviceUri] = service;
            }
        }
        public IService TryGetPublished(string serviceName)
        {
            string servicePath = "/" + serviceName;
            IService service;

            lock (syncRoot)
            {
                // The leading slash stops partial name matches: for "Calc", a URI ending in
                // "/Calc" matches but one ending in "/MyCalc" does not. If several URIs end with
                // the path, the first in dictionary enumeration order wins.
                var pubishedServiceUri = externalServices.Keys.FirstOrDefault(k => k.ToString().EndsWith(servicePath));

                if (pubishedServiceUri != null)
                    service = externalServices[pubishedServiceUri];
                else
                    return null;
            }

            return service;
        }
        public Type TryGetServiceType(string serviceName)
        {
            IService service = TryGetPublished(serviceName);

            if (service == null)
                return null;

            return service.ServiceType;
        }

        public void AddLocal(IService service)
        {
            lock (syncRoot)
            {
                this.localServices.Add(service);
            }
        }
        public IService GetLocalService(Type serviceType)
        {
            IService service;

            lock (this.syncRoot)
            {
                // Returns the first service added for that type; a missing one throws instead of
                // returning null, unlike the published lookup.
                service = this.localServices.FirstOrDefault(s => s.ServiceType == serviceType);
                
                if(service == null)
                    throw new EntryPointNotFoundException("Not registered local service " + serviceType.Name);
            }

            return service;
        }

        public void RemoveAll()
        {
            lock (this.syncRoot)
            {
                this.externalServices.Clear();
            }
        }
        public void Remove(Uri uri)
        {
            lock (this.syncRoot)
            {
                // Removing a URI that was never published does nothing.
                this.externalServices.Remove(uri);
            }
        }
    }
}
