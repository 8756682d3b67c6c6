using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using Telvonex.Remoting.Client;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Who is calling: set by the server around each handled call and read by the handler through
    /// Current. Current is async-local, so it follows the handler's awaits and no other flow.
    /// </summary>
    public class CallContext
    {
        private static readonly AsyncLocal<CallContext?> current = new AsyncLocal<CallContext?>();

        public static CallContext? Current
        {
            get => current.Value;
            set => current.Value = value;
        }

        /// <summary>
        /// The HTTP server's form: the caller's address, identity and X-Ralnono-SessionId.
        /// </summary>
        public CallContext(string remoteAddress, IIdentity? identity, string? sessionId)
            : this(Id.None, Id.None, RemoteUri.None, remoteAddress, Id.None, RemoteUri.None,
                   sessionId == null ? Id.None : new Id(sessionId), identity, null)
        {
        }

        public CallContext(Id localId, Id remoteId, RemoteUri remoteUri, string remoteHost, Id connectionId, RemoteUri connectionUri, Id sessionId, IIdentity? identity, X509Certificate2? remoteCertificate)
        {
            LocalId = localId;
            RemoteId = remoteId;
            RemoteUri = remoteUri;
            RemoteHost = remoteHost;
            ConnectionId = connectionId;
            ConnectionUri = connectionUri;
            SessionId = sessionId;
            Identity = identity;
            RemoteCertificate = remoteCertificate;
        }

        public Id LocalId { get; }

        public Id RemoteId { get; }

        public RemoteUri RemoteUri { get; }

        /// <summary>
        /// The caller's address.
        /// </summary>
        public string RemoteHost { get; }

        public Id ConnectionId { get; }

        public RemoteUri ConnectionUri { get; }

        public Id SessionId { get; }

        public IIdentity? Identity { get; }

        public X509Certificate2? RemoteCertificate { get; }
    }
}
