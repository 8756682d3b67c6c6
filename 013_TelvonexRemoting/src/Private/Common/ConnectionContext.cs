/*
 * Extends the per-call context with the local URI and connection type of the connection a call
 * arrived on. The protected copy constructor lets derived contexts be built from an existing one.
 * ToDataContext projects the fields the deserializer needs into a DataContext.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    internal class ConnectionContext : CallContext
    {
        public ConnectionContext(Id localId, Id remoteId, Uri localUri, RemoteUri remoteUri, string remoteHost,
                                 Id connectionId, RemoteUri connectionUri, Id sessionId,
                                 IIdentity identity, X509Certificate2 remoteCertificate, ConnectionType connectionType)
            : base(localId, remoteId, remoteUri, remoteHost, connectionId, connectionUri, sessionId, identity, remoteCertificate)
        {
            LocalUri = localUri;
            ConnectionType = connectionType;
        }
        protected ConnectionContext(ConnectionContext context)
            : this(context.LocalId, context.RemoteId, context.LocalUri, context.RemoteUri, context.RemoteHost,
                   context.ConnectionId, context.ConnectionUri, context.SessionId, context.Identity, context.RemoteCertificate, context.ConnectionType)
        {
        }

        public Uri LocalUri { get; private set; }
        public ConnectionType ConnectionType { get; private set; }

        /// <summary>
        /// PacketReader passes this DataContext to the message deserializer for each received
        /// packet.
        /// </summary>
        public DataContext ToDataContext()
        {
            return new DataContext(LocalId, LocalUri, ConnectionUri, ConnectionType);
        }

        public override string ToString()
        {
            // Format.Text applies invariant culture, and the result reads like "local<=remote,
            // uri", the same arrow form CallLogger uses.
            return Format.Text("{0}<={1}, {2}", LocalId, RemoteId, RemoteUri);
        }

    }
}
