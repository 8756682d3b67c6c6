/*
 * Runs method calls against services hosted in this process, without any network connection.
 * CallAsync looks up the local service by the call's interface type and invokes it directly. If
 * the caller supplies no CallContext, it builds one in which the local peer stands in for both
 * client and server.
 */
using System.Net;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.ServerSide;

namespace Telvonex.Remoting.Private.ClientSide.Routing
{
    internal class LocalServiceClient : ILocalServiceClient
    {
        /// <summary>
        /// This id is static, so every local call from every instance reports the same connection
        /// id.
        /// </summary>
        private static readonly Id ConnectionId = new Id();
        private readonly ILocalServer server;
        private readonly IRemoting remoting;
        private readonly PeerCertificate peerCertificate;

        public LocalServiceClient(ILocalServer server, IRemoting remoting, PeerCertificate peerCertificate)
        {
            this.server = server;
            this.remoting = remoting;
            this.peerCertificate = peerCertificate;
        }

        public Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CallContext context, CancellationToken ct)
        {
            var localService = GetLocalService(methodCall);
            // A context supplied by the caller is passed through unchanged. Only a null context is
            // replaced by one built here.
            var serverContext = context ?? CreateServerContext(methodCall.CallId);

            CallLogger.Info<LocalServiceClient>(methodCall, remoteUri);
            var result = localService.CallAsync<T>(methodCall, serverContext);
            CallLogger.Info<LocalServiceClient>(methodCall, result);

            return result;
        }

        private IService GetLocalService(MethodCall methodCall)
        {
            var serviceType = methodCall.InterfaceType;
            var localService = server.GetLocalService(serviceType);

            return localService;
        }

        private CallContext CreateServerContext(CallId callId)
        {
            var serverId = remoting.LocalId;

            var clientUri = RemoteUri.Local;
            var serverUri = RemoteUri.Local;

            var user = WindowsIdentity.GetCurrent();
            var clientPublicKey = peerCertificate.PublicCertificate;
            var clientAddress = IPAddress.Loopback.ToString();

            return new CallContext(
                                   contextClientId: serverId,
                                   contextServerId: serverId,
                                   remoteUri: serverUri,
                                   clientAddress: clientAddress,
                                   connectionId: ConnectionId,
                                   clientUri: clientUri,
                                   user: user,
                                   clientPublicKey: clientPublicKey,
                                   callId: callId
                                   );
        }
    }
}
