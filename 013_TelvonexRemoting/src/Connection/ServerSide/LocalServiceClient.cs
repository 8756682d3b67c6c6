/*
 * Runs a method call in this process against the published services instead of sending it over a
 * connection. When the caller gives no call context, it builds one that looks like a loopback
 * connection to itself, so the service sees the same kind of context as for a remote call. The
 * remoteUri argument is used only for logging.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.ClientSide.Routing;
using Telvonex.Remoting.Connection.Common;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide
{
    class LocalServiceClient : ILocalServiceClient
    { 
        /// <summary>
        /// Static, so every context built here in the process shares one session id.
        /// </summary>
        static readonly Id SessionId = new Id();

        readonly Lazy<IServices> publishedServices;
        readonly ILocalId localId;
        readonly PeerCertificate peerCertificate;

        public LocalServiceClient(
            Lazy<IServices> publishedServices,
            ILocalId localId,
            PeerCertificate peerCertificate)
        {
            this.publishedServices = publishedServices;
            this.localId = localId;
            this.peerCertificate = peerCertificate;
        }

        public Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CallContext context, CancellationToken ct)
        {
            var callContext = context ?? CreateServerContext(methodCall.CallId);
            CallLogger.Info<LocalServiceClient>(methodCall, remoteUri);
            Task<T> task = publishedServices.Value.CallLocalAsync<T>(methodCall, callContext);
            CallLogger.Info<LocalServiceClient>(methodCall, (object)task);
            return task;
        }

        CallContext CreateServerContext(CallId callId)
        {
            RemoteUri remoteUri = RemoteUri.Local;
            // The identity is the current Windows account of this process, and the certificate is
            // this peer's own public one, as both ends are local.
            IIdentity windowsIdentity = WindowsIdentity.GetCurrent();
            X509Certificate2 remoteCertificate = peerCertificate.PublicCertificate;
            ConnectionContext connectionContext = new ConnectionContext(localId.Id, localId.Id,
                remoteUri, remoteUri, IPAddress.Loopback.ToString(), SessionId, remoteUri,
                SessionId, windowsIdentity, remoteCertificate, ConnectionType.Normal);
            return new RequestContext(connectionContext, callId);
        }
    }
}
