/*
 * Publishes service objects on a network endpoint and tears them all down again. Each
 * PublishService overload funnels into one that first opens the network server at a computed
 * service address, then registers the returned address, service type and instance provider with
 * the service registry and logs the result. Close runs in order: connections, then the network
 * server, then the registrations, then cancellation of shutdown-tracked tasks.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Connections;
using Telvonex.Remoting.Private.Protocols;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide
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

        public RemotingServer(ILocalId localId, INetworkServer networkServer, IConnectionService connectionService, IServices services,
            IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService)
        {
            this.localId = localId;
            this.networkServer = networkServer;
            this.connectionService = connectionService;
            this.services = services;
            this.remotingShutdownTaskCancellationService = remotingShutdownTaskCancellationService;
        }
        public Id LocalId { get { return localId.Id; } }

        public RemoteUri PublishService<T>(T serviceInstance, X509Certificate2 certificate, Uri uri = null)
        {
            // The same instance is captured, so every request served under this registration uses
            // that one object.
            return PublishService(typeof(T), () => (object)serviceInstance, certificate, uri);
        }
        public RemoteUri PublishService<T>(Func<T> instanceProvider, X509Certificate2 certificate, Uri uri = null)
        {
            // The provider is wrapped rather than called, so it runs each time the registry asks
            // for an instance.
            return PublishService(typeof(T), () => (object)instanceProvider(), certificate, uri);
        }
        public RemoteUri PublishService(Type type, Func<object> instanceProvider, X509Certificate2 certificate, Uri serviceUri = null)
        {
            var serviceOptions = new ServiceOptions(type, instanceProvider)
            {
                Uri = serviceUri,
                Certificate = certificate
            };
            return PublishService(serviceOptions);
        }
        public RemoteUri PublishService(ServiceOptions serviceOptions)
        {
            // The address returned by Open, not the computed one, is what gets registered and
            // handed back to the caller.
            var uri = OpenServer(serviceOptions);
            // The registry rejects an address that is already published with
            // InvalidOperationException.
            services.Publish(uri, serviceOptions.ServiceType, serviceOptions.InstanceProvider);

            Log.Info("Published Service {0} on {1}", uri, LocalId);
            return new RemoteUri(uri);
        }


        public void Close()
        {
            connectionService.CloseAllConnections();
            networkServer.Close();
            services.RemoveAll();
            remotingShutdownTaskCancellationService.CancelAllTasks();
        }

        Uri OpenServer(ServiceOptions serviceOptions)
        {
            var uri = GetServiceUri(serviceOptions.ServiceType, serviceOptions.Uri);
            return networkServer.Open(uri, serviceOptions);
        }

        static RemoteUri GetServiceUri(Type serviceType, Uri uri)
        {
            if (uri == null)
            {
                var remoteUri = new RemoteUri(new DnsEndPoint(IPAddress.Loopback.ToString(), 0));
                var builder = new UriBuilder(Uri.UriSchemeHttp, remoteUri.Host, remoteUri.Port);
                remoteUri = new RemoteUri(builder.Uri);
                return remoteUri.WithServiceName(serviceType);
            }
            else
            {
                // A path ending in '/' is treated as a base address, so only then is the service
                // name added.
                if (uri.AbsolutePath.EndsWith("/"))
                {
                    return (new RemoteUri(uri)).WithServiceName(serviceType);
                }
                else
                {
                    return new RemoteUri(uri);
                }
            }
        }
    }
}
