/*
 * Wraps one pipe as a live connection: it records the times of the last successful write and read,
 * and it reports any failure on either direction to the owner's onFaulted callback. Failures are
 * rethrown as CommunicationException, except cancellation, which passes through as is. The remote
 * identity and certificate are read from the pipe and packed into a CallContext together with the
 * ids and URIs. Close and Dispose cancel the connection's token and then close the pipe.
 */
namespace Telvonex.Remoting.Private.Connections.Private
{
    using System;
    using System.Net;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Private.Common;
    using Telvonex.Remoting.Private.Protocols;

    internal class Connection : IDisposable
    {
        /// <summary>
        /// These placeholders are shown by ToString in place of a user name: the first when the
        /// remote URI carries the process default credentials, the second when no name can be
        /// found.
        /// </summary>
        static readonly string CurrentUser = "<current>";
        static readonly string NoUser = "<none>";

        readonly CancellationTokenSource cts = new CancellationTokenSource();

        readonly IPipe pipe;
        readonly Action<Connection, Exception> onFaulted;
        /// <summary>
        /// Both timestamps start at the construction time, so a connection that has not yet moved
        /// any data still has a time to compare against.
        /// </summary>
        readonly Volatile<Timestamp> writeAlive = new Volatile<Timestamp>(Timestamp.Now());
        readonly Volatile<Timestamp> readAlive = new Volatile<Timestamp>(Timestamp.Now());
        readonly string userName;

        bool isDisposed;

        public Connection(ConnectionId connectionId, Id localId, Id remoteId, RemoteUri remoteUri, IPipe pipe, Action<Connection, Exception> onFaulted)
        {
            this.pipe = pipe;
            this.onFaulted = onFaulted;

            ConnectionId = connectionId;
            // The connection's own URI is built from its ConnectionId alone, with null as the
            // second argument.
            ConnectionUri = new RemoteUri(ConnectionId, null);
            LocalId = localId;
            RemoteId = remoteId;
            RemoteUri = remoteUri;
            // This must come after the assignments above because it reads LocalId, RemoteId,
            // RemoteUri, ConnectionId and ConnectionUri, and it takes the pipe's identity and
            // certificate at this moment.
            CallContext = new CallContext(LocalId, RemoteId, RemoteUri, pipe.RemoteHost, ConnectionId, ConnectionUri, RemoteIdentity, RemoteCertificate);

            // GetUserName reads RemoteUri and RemoteIdentity, so it runs last; the name is
            // captured once and reused by every ToString call.
            userName = GetUserName();
        }

        public ConnectionId ConnectionId { get; private set; }
        public RemoteUri ConnectionUri { get; private set; }
        public Id LocalId { get; private set; }
        public Id RemoteId { get; private set; }
        public RemoteUri RemoteUri { get; private set; }
        public IIdentity RemoteIdentity { get { return pipe.RemoteIdentity; } }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 RemoteCertificate { get { return pipe.RemoteCertificate; } }

        public CancellationToken CT { get { return cts.Token; } }
        public Timestamp WriteAlive { get { return writeAlive; } set { writeAlive.Set(value); } }
        public Timestamp ReadAlive { get { return readAlive; } set { readAlive.Set(value); } }
        public CallContext CallContext { get; private set; }

        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            try
            {
                await pipe.WritePacketAsync(packet, ct);
                // The write time moves forward only after the pipe accepts the packet without
                // throwing.
                writeAlive.Set(Timestamp.Now());
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown unchanged and is not reported through onFaulted.
                Log.Debug("Write packet canceled {0}", this);
                throw;
            }
            catch (CommunicationException e)
            {
                Log.Debug("Communication error on {0}, {1}", this, e.Message);
                // The owner is told of the fault before the same exception reaches the caller.
                onFaulted(this, e);
                throw;
            }
            catch (Exception e)
            {
                Log.Debug("Exception on {0}, {1}", this, e.Message);
                // Any other failure is wrapped so that callers see only CommunicationException or
                // cancellation, with RemoteUri named in the message.
                var ce = new CommunicationException("Failed " + RemoteUri, e);
                onFaulted(this, new CommunicationException("Failed " + RemoteUri, e));
                throw ce;
            }
        }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
        {
            try
            {
                var packet = await pipe.ReadPacketAsync(ct);
                readAlive.Set(Timestamp.Now());
                return packet;
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Connection canceled {0}", this);
                throw;
            }
            catch (CommunicationException e)
            {
                Log.Debug("Communication error on {0}, {1}", this, e.Message);
                onFaulted(this, e);
                throw;
            }
            catch (Exception e)
            {
                Log.Debug("Exception on {0}, {1}", this, e.Message);
                var ce = new CommunicationException("Failed " + RemoteUri, e);
                onFaulted(this, ce);
                throw ce;
            }
        }

        /// <summary>
        /// Closes only the write side of the pipe; errors are logged as warnings and not thrown.
        /// </summary>
        public void CloseWrite()
        {
            try
            {
                pipe.CloseWrite();
            }
            catch (Exception e)
            {
                Log.Warn("Error while closing write {0}, {1}", this, e.Message);
            }
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                // This flag makes repeated Close or Dispose calls do nothing after the first one.
                if (isDisposed)
                {
                    return;
                }

                Log.Debug("Closing {0}", this);

                isDisposed = true;
                // The token is cancelled before the pipe closes, so work that watches CT sees the
                // cancellation; the source is disposed last because Cancel needs it alive.
                cts.Cancel();
                pipe.Close();
                cts.Dispose();
            }
            catch (Exception e)
            {
                Log.Warn("Error while disposing {0}, {1}", this, e.Message);
            }
        }

        public override string ToString()
        {
            var dir = "<-";
            // The arrow reads "->" when the remote URI carries no Id, and "<-" otherwise.
            if (RemoteUri.Id == Id.None)
            {
                dir = "->";
            }

            return Format.Text("{0}{1}{2}, {3} {4}, '{5}' ({6})", LocalId, dir, RemoteId, ConnectionId, RemoteUri, userName, pipe);
        }

        string GetUserName()
        {
            // With no remote Id, the name comes from the URI's credential, and a reference match
            // with the default network credentials yields the current-user placeholder. With a
            // remote Id, the pipe's identity name is used.
            if (RemoteUri.Id == Id.None)
            {
                if (ReferenceEquals(RemoteUri.Credential, CredentialCache.DefaultNetworkCredentials))
                {
                    return CurrentUser;
                }
                if (RemoteUri.Credential != null)
                {
                    return RemoteUri.Credential.UserName;
                }
            }
            else if (RemoteIdentity != null)
            {
                return RemoteIdentity.Name;
            }
            return NoUser;
        }
    }
}
