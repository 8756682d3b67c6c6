/*
 * Publishes services and dispatchers on a network server and shuts them all down again. Each
 * publish builds ServiceOptions, resolves the address to open, asks the network server to open it,
 * and then registers the instance provider under the URI the server returns. That returned URI,
 * not the requested one, is what gets registered and handed back to the caller. Close tears down
 * in a fixed order: open connections, the listening server, the registered services, then the
 * tasks held by the shutdown cancellation service.
 */
using System;
using System.Net;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Connections;
using Telvonex.Remoting.Connection.Protocols;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.ServerSide
{
    internal class RemotingServer : IRemotingServer
    {
        private const bool IsHttpDefault = true;
        private const bool IsHttpsDefault = false;
        
        private readonly ILocalId localId;
        private readonly INetworkServer networkServer;
        private readonly IConnectionService connectionService;
        private readonly IServices services;
        private readonly IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService;

        public RemotingServer(ILocalId localId, 
            INetworkServer networkServer, IConnectionService connectionService, 
            IServices services, IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService)
        {
            this.localId = localId;
            this.networkServer = networkServer;
            this.connectionService = connectionService;
            this.services = services;
            this.remotingShutdownTaskCancellationService = remotingShutdownTaskCancellationService;
        }

        public Id LocalId => localId.Id;

        /// <summary>
        /// Wraps the given instance in a provider that returns that same object every time it is
        /// invoked.
        /// </summary>
        public RemoteUri PublishService<T>(T serviceInstance, Uri uri = null)
        {
            return PublishService(typeof(T), () => serviceInstance, uri);
        }

        /// <summary>
        /// Adapts a typed provider to Func&lt;object&gt;. The provider runs whenever the registered
        /// factory is invoked, not at publish time.
        /// </summary>
        public RemoteUri PublishService<T>(Func<T> instanceProvider, Uri uri = null)
        {
            return PublishService(typeof(T), () => instanceProvider(), uri);
        }

        public RemoteUri PublishService(Type type, Func<object> instanceProvider, Uri serviceUri = null)
        {
            var serviceOptions = new ServiceOptions(type, instanceProvider)
            {
                Uri = serviceUri
            };

            return PublishService(serviceOptions);
        }

        /// <summary>
        /// Opening must come first, because the URI returned by OpenServer, not serviceOptions.Uri,
        /// is the key passed to services.Publish and the address returned.
        /// </summary>
        public RemoteUri PublishService(ServiceOptions serviceOptions)
        {
            var uri = OpenServer(serviceOptions);
            services.Publish(uri, serviceOptions.ServiceType, serviceOptions.InstanceProvider);

            Log.Info("Published Service {0} on {1}", uri, LocalId);
            
            return new RemoteUri(uri);
        }

        public RemoteUri PublishDispatcher<T>(Func<object> instanceProvider, Uri uri = null)
        {
            return PublishDispatcher(typeof(T), instanceProvider, uri);
        }

        /// <summary>
        /// Follows the same open-then-register flow as PublishService, but registers through
        /// services.PublishDispatcher instead of services.Publish.
        /// </summary>
        public RemoteUri PublishDispatcher(Type type, Func<object> instanceProvider, Uri serviceUri = null)
        {
            var serviceOptions = new ServiceOptions(type, instanceProvider)
            {
                Uri = serviceUri
            };

            var uri = OpenServer(serviceOptions);

            services.PublishDispatcher(uri, type, instanceProvider);

            Log.Info("Published Dispatcher {0} on {1}", uri, LocalId);

            return new RemoteUri(uri);
        }

        public void Close()
        {
            connectionService.CloseAllConnections();
            networkServer.Close();
            services.RemoveAll();
            remotingShutdownTaskCancellationService.CancelAllTasks();
        }

        private Uri OpenServer(ServiceOptions serviceOptions)
        {
            var remoteUri = GetServiceUri(serviceOptions.ServiceType, serviceOptions.Uri);
            var uri = networkServer.Open(remoteUri, serviceOptions);
            return uri;
        }

        private static RemoteUri GetServiceUri(Type serviceType, Uri uri)
        { 
            if (uri == null)
            {
                var dnsEndPoint = new DnsEndPoint(IPAddress.Loopback.ToString(), port: 0);
                var remoteUri = new RemoteUri(dnsEndPoint, null);
                // Rebuilds the address with the http scheme from the host and port of the loopback
                // endpoint.
                var builder = new UriBuilder(System.Uri.UriSchemeHttp, remoteUri.Host, remoteUri.Port);
                remoteUri = new RemoteUri(builder.Uri);
                return remoteUri.WithServiceName(serviceType);
            
            }

            if (uri.AbsolutePath.EndsWith("/", StringComparison.InvariantCulture))
            {
                return new RemoteUri(uri).WithServiceName(serviceType);
            }
            return new RemoteUri(uri);
        }
    }
}
