/*
 * Wraps an IPipe as one connection between a local and a remote id, passing packet reads and
 * writes through to the pipe and recording when each last succeeded. Every read or write that
 * fails with anything other than cancellation is logged, handed to the onFaulted callback given at
 * construction, and rethrown as a CommunicationException. Cancellation is rethrown without calling
 * the callback. Dispose cancels the token exposed by CT before it closes the pipe. The constructor
 * also builds a ConnectionContext and a user name, which ToString shows.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Protocols;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;


namespace Telvonex.Remoting.Private.Connections
{
    internal class Connection : IDisposable
    {
        /// <summary>
        /// Placeholder user names for ToString: the first when the remote URI carries the default
        /// network credentials, the second when no user can be found.
        /// </summary>
        static readonly string CurrentUser = "<current>";
        static readonly string NoUser = "<none>";
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly IPipe pipe;
        readonly Action<Connection, Exception> onFaulted;
        readonly string userName;
        /// <summary>
        /// Both timestamps start at construction time, so a new connection has a recent read and
        /// write time before any traffic.
        /// </summary>
        readonly Volatile<Timestamp> writeAlive = new Volatile<Timestamp>(Timestamp.Now());
        readonly Volatile<Timestamp> readAlive = new Volatile<Timestamp>(Timestamp.Now());
        /// <summary>
        /// Set by the first Dispose so that later calls return at once.
        /// </summary>
        bool isDisposed;


        public Connection(PipeId pipeId, Id sessionId, Id localId, Id remoteId, RemoteUri remoteUri, IPipe pipe, ConnectionType connectionType, Action<Connection, Exception> onFaulted)
        {
            this.pipe = pipe;
            this.onFaulted = onFaulted;
            PipeId = pipeId;
            ConnectionUri = new RemoteUri(PipeId, null);
            LocalId = localId;
            RemoteId = remoteId;
            LocalUri = pipe.LocalUri;
            RemoteUri = remoteUri;
            // The context receives the remote identity and certificate as the pipe reports them at
            // this moment, while the RemoteIdentity and RemoteCertificate properties read the pipe
            // on every call.
            Context = new ConnectionContext(LocalId, RemoteId, pipe.LocalUri, RemoteUri, pipe.RemoteHost, pipeId, ConnectionUri, sessionId, RemoteIdentity, RemoteCertificate, connectionType);
            // Must run after RemoteUri is assigned, because GetUserName reads it.
            userName = GetUserName();
        }


        public PipeId PipeId { get; private set; }
        public RemoteUri ConnectionUri { get; private set; }
        public Id LocalId { get; private set; }
        public Id RemoteId { get; private set; }
        public Uri LocalUri { get; private set; }
        public RemoteUri RemoteUri { get; private set; }
        public IIdentity RemoteIdentity { get { return pipe.RemoteIdentity; } }
        public X509Certificate2 RemoteCertificate { get { return pipe.RemoteCertificate; } }
        public CancellationToken CT { get { return cts.Token; } }
        public Timestamp WriteAlive { get { return writeAlive; } set { writeAlive.Set(value); } }
        public Timestamp ReadAlive { get { return readAlive; } set { readAlive.Set(value); } }
        public ConnectionContext Context { get; private set; }



        /// <summary>
        /// The pipe's own CommunicationException is rethrown unchanged. Any other non-cancellation
        /// exception is wrapped with the remote URI in its message.
        /// </summary>
        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            try
            {
                await pipe.WritePacketAsync(packet, ct);
                // Runs only after the pipe write completes, so a failed write leaves the last good
                // time in place.
                writeAlive.Set(Timestamp.Now());
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Write packet canceled {0}", this);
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
                onFaulted(this, new CommunicationException("Failed " + RemoteUri, e));
                throw ce;
            }
        }


        /// <summary>
        /// Follows the same error handling as WritePacketAsync, but sends the packet through the
        /// pipe's error-write path along with the description.
        /// </summary>
        public async Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
        {
            try
            {
                await pipe.WriteErrorPacketAsync(packet, description, ct);
                writeAlive.Set(Timestamp.Now());
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Write packet canceled {0}", this);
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
                onFaulted(this, new CommunicationException("Failed " + RemoteUri, e));
                throw ce;
            }
        }


        /// <summary>
        /// Unlike the write methods, cancellation here is rethrown without a log entry. Only a
        /// completed read moves ReadAlive forward.
        /// </summary>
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
        /// Any failure is logged as a warning and not rethrown, so the caller carries on.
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


        /// <summary>
        /// isDisposed is set before the pipe is closed, so a call made while closing, or after
        /// closing failed, returns without trying again. Cancelling first lets work waiting on CT
        /// stop before the pipe goes away.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (isDisposed) return;
                Log.Trace("Closing {0}", this);
                isDisposed = true;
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
            string l = "<-";
            // A remote URI whose Id is Id.None gives "->", for example "A->B". Any other id gives
            // "<-", for example "A<-B".
            if (RemoteUri.Id == Id.None)
                l = "->";
            return Format.Text("{0}{1}{2}, {3} {4}, '{5}' ({6})", LocalId, l, RemoteId, PipeId, RemoteUri, userName, pipe);
        }


        string GetUserName()
        {
            if (RemoteUri.Id == Id.None)
            {
                if (RemoteUri.Credential == CredentialCache.DefaultNetworkCredentials)
                    return CurrentUser;
                if (RemoteUri.Credential != null)
                    return RemoteUri.Credential.UserName;
            }
            else
            {
                if (RemoteIdentity != null)
                    return RemoteIdentity.Name;
            }
            return NoUser;
        }
    }
}
