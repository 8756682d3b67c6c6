/*
 * Publishes service objects and dispatchers on network endpoints and shuts them down again. Each
 * publish wraps the instance provider in a Service that runs calls through the service proxy and
 * registers it locally. It then picks an endpoint URI, opens it on the network server and records
 * the service under the URI the server returned. Dispatchers instead forward calls to the call
 * service, optionally with a local Service registered beside them. Close stops the network server
 * before removing every published service.
 */
using System;
using System.Net;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Protocols;
using Telvonex.Remoting.Private.ClientSide.Private;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Protocols.Http;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ServerSide.Private
{
    internal class RemotingServer
        : IRemotingServer
    {
        static readonly bool IsHttpDefault;

        private readonly IRemoting remoting;
        private readonly ICallService callService;
        private readonly INetworkServer networkServer;
        private readonly IServiceProxy serviceProxy;
        private readonly IPublishedServices publishedServices;

        public RemotingServer(
            IRemoting remoting,
            INetworkServer networkServer,
            IPublishedServices publishedServices,
            ICallService callService,
            IServiceProxy serviceProxy)
        {
            this.remoting = remoting;
            this.networkServer = networkServer;
            this.publishedServices = publishedServices;
            this.callService = callService;
            this.serviceProxy = serviceProxy;
        }

        public Id LocalId
        {
            get
            {
                return remoting.LocalId;
            }
        }

        public RemoteUri PublishService<T>(
            T serviceInstance,
            Uri uri = null)
        {
            // The provider hands back this same instance for every call.
            return PublishService(typeof(T), () => serviceInstance, uri);
        }

        public RemoteUri PublishService<T>(
            Func<T> instanceProvider,
            Uri uri = null)
        {
            // ServiceProxy invokes the provider on each call, so this overload can supply a fresh
            // object per call.
            return PublishService(typeof(T), () => instanceProvider(), uri);
        }

        public RemoteUri PublishService(
            Type type,
            Func<object> instanceProvider,
            Uri serviceUri = null)
        {
            IService service = new Service(serviceProxy, type, instanceProvider);
            publishedServices.AddLocal(service);
            return PublishService(service, serviceUri);
        }

        public RemoteUri PublishDispatcher<T>(
            Func<object> instanceProvider,
            Uri uri = null)
        {
            return PublishDispatcher(typeof(T), instanceProvider, uri);
        }

        public RemoteUri PublishDispatcher(
            Type type,
            Func<object> instanceProvider,
            Uri serviceUri = null)
        {
            // The dispatcher is what gets published on the endpoint. A non-null provider only adds
            // a local Service for the same type alongside it, and a null one publishes the
            // dispatcher alone.
            IService dispatcher = new Dispatcher(callService, type);

            if (instanceProvider != null)
            {
                IService service = new Service(serviceProxy, type, instanceProvider);
                publishedServices.AddLocal(service);
            }

            RemoteUri result = PublishService(dispatcher, serviceUri);
            Log.Info("Published Dispatcher {0} on {1}", result, LocalId);
            return result;
        }

        public void Close()
        {
            networkServer.Close();
            publishedServices.RemoveAll();
        }

        private RemoteUri PublishService(
            IService service,
            Uri uri)
        {
            RemoteUri remoteUri = GetServiceUri(service.ServiceType, uri);
            // The URI returned by Open, not the requested one, is what gets published, logged and
            // handed back.
            Uri publishedUri = networkServer.Open(remoteUri);
            publishedServices.Publish(service, publishedUri);

            Log.Info("Published Service {0} on {1}", publishedUri, LocalId);
            return new RemoteUri(publishedUri);
        }

        private static RemoteUri GetServiceUri(Type serviceType, Uri uri)
        {
            // Without a URI, the endpoint is loopback on port 0, plus the service name taken from
            // the type.
            if (uri == null)
            {
                DnsEndPoint anyLocalEndPoint = new DnsEndPoint(IPAddress.Loopback.ToString(), 0);
                RemoteUri anyLocalRemoteUri = new RemoteUri(anyLocalEndPoint);

                if (IsHttpDefault)
                {
                    UriBuilder uriBuilder = new UriBuilder(Uri.UriSchemeHttp, anyLocalRemoteUri.Host, anyLocalRemoteUri.Port);
                    anyLocalRemoteUri = new RemoteUri(uriBuilder.Uri);
                }
                return anyLocalRemoteUri.WithServiceName(serviceType);
            }
            // A path ending in a slash, such as /api/, gets the service name added; one without,
            // such as /api/calc, is used as given.
            if (uri.AbsolutePath.EndsWith("/"))
                return new RemoteUri(uri).WithServiceName(serviceType);

            return new RemoteUri(uri);
        }
    }
}
