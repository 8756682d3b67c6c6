/*
 * Accepts the server side of a connection carried over HTTP requests and turns a series of
 * requests into one duplex pipe. An opening request to the root path gets a new channel id and the
 * server certificate written to its response stream, and that stream is then held open as the
 * downstream. Follow-up requests to "/{channelId}" first post the client certificate, which sends
 * the server session key on the held stream, then post the client session key, which builds an
 * HttpServerPipe and hands it to the connection service. Later posts carry pipe data, and a GET to
 * the channel path closes it. Two dictionaries guarded by one lock track channels still in
 * handshake and channels already established.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Text;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core;
using Telvonex.Remoting.Private.Connections;
using Telvonex.Remoting.Private.Common.Net;
using Telvonex.Remoting.Private.Common;
namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    [SingleInstance]
    class WebRequestReceiver : IWebRequestReceiver
    {
        readonly object syncRoot = new object();
        /// <summary>
        /// Established pipes by channel id; data posts for these ids are fed straight into the
        /// pipe.
        /// </summary>
        readonly Dictionary<ConnectionId, HttpServerPipe> httpPipes = new Dictionary<ConnectionId, HttpServerPipe>();
        /// <summary>
        /// Channels between the opening request and the second handshake post. An entry leaves on
        /// that second post, on a failed opening handshake, or when its close task completes.
        /// </summary>
        readonly Dictionary<ConnectionId, PendingPipe> pendingPipes = new Dictionary<ConnectionId, PendingPipe>();
        readonly IConnectionService connectionService;
        readonly Common.Security.ISecurityService securityService;
        readonly IPeerCertificate peerCertificate;

        public WebRequestReceiver(IConnectionService connectionService, Common.Security.ISecurityService securityService, IPeerCertificate peerCertificate)
        {
            this.connectionService = connectionService;
            this.securityService = securityService;
            this.peerCertificate = peerCertificate;
        }

        /// <summary>
        /// Order matters: an empty request to "/" is a new connection whatever its method. A GET to
        /// any other path is a close. Everything else, including an empty POST to a channel path,
        /// is treated as data.
        /// </summary>
        public Task ReceiveAsync(WebRequest webRequest, CancellationToken ct)
        {
            if (IsNewConnection(webRequest))
            {
                return AddConnectionAsync(webRequest, ct);
            }

            if (IsCloseConnection(webRequest))
            {
                return CloseConnectionAsync(webRequest);
            }

            return AddPostDataAsync(webRequest, ct);
        }

        /// <summary>
        /// The returned task stays incomplete until the pipe's close task finishes, which keeps the
        /// opening request, and so its response stream, alive as the pipe's downstream.
        /// </summary>
        async Task AddConnectionAsync(WebRequest webRequest, CancellationToken ct)
        {
            var connectionId = new ConnectionId();
            var serverSessionKey = securityService.CreateSessionKey();
            var pendingPipe = AddPendingPipe(webRequest, connectionId, serverSessionKey);
            try
            {
                await SendConnectionInfoAsync(connectionId, webRequest, ct);
            }
            catch
            {
                // Dropping the entry makes later posts for this id fail with
                // ChannelTerminatedException; the original exception still reaches the caller.
                lock (syncRoot)
                {
                    pendingPipes.Remove(connectionId);
                }
                throw;
            }
            // Cleanup is registered only once the channel id and certificate were sent. This task
            // comes from the completion source that is later passed to the HttpServerPipe.
            var pipeClosed = pendingPipe.PipeClosedTcs.Task;
            RemovePipeWhenClosed(pipeClosed, connectionId);
            await pipeClosed;
        }

        Task AddPostDataAsync(WebRequest webRequest, CancellationToken ct)
        {
            var channelId = GetChannelId(webRequest);
            HttpServerPipe httpPipe;
            PendingPipe pendingPipe = null;

            lock (syncRoot)
            {
                // An established pipe wins. Otherwise, a pending entry whose certificate is
                // already set means this is the second handshake post, so it is taken out of
                // pending under the lock before the pipe is built.
                if (!httpPipes.TryGetValue(channelId, out httpPipe) &&
                    pendingPipes.TryGetValue(channelId, out pendingPipe))
                {
                    if (pendingPipe.ClientCertificate != null)
                    {
                        pendingPipes.Remove(channelId);
                    }
                }
            }

            if (httpPipe != null)
            {
                httpPipe.ReceivedData(webRequest.RequestData);
            }
            else if (pendingPipe != null)
            {
                InitHttpPipe(pendingPipe, webRequest, ct);
            }
            else
            {
                // Either the id was never issued or its entries were already removed.
                Log.Warn("No data channel {0}", channelId);
                throw new ChannelTerminatedException("Pipe closed");
            }

            return TaskEx2.FromIsCompleted();
        }

        Task CloseConnectionAsync(WebRequest webRequest)
        {
            var channelId = GetChannelId(webRequest);
            HttpServerPipe httpPipe;

            lock (syncRoot)
            {
                httpPipes.TryGetValue(channelId, out httpPipe);
            }

            if (httpPipe != null)
            {
                Log.Debug("Closing {0}", channelId);
                // Close is signalled by pushing an end-of-stream packet into the pipe's inbound
                // data. Unknown ids are ignored.
                httpPipe.ReceivedData(AsyncStream.EndOfStreamPacket);
            }

            return TaskEx2.FromIsCompleted();
        }

        /// <summary>
        /// Handles the two handshake posts. A null certificate means this body is the client
        /// certificate; otherwise this body is the client session key.
        /// </summary>
        void InitHttpPipe(PendingPipe pendingPipe, WebRequest webRequest, CancellationToken ct)
        {
            if (pendingPipe.ClientCertificate == null)
            {
                var certificate = ReadClientCertificate(webRequest);
                pendingPipe.ClientCertificate = certificate;

                var serverSessionKey = pendingPipe.ServerSessionKey;

                // The key is written to the opening request's response stream, not to this post's.
                // It runs in the background, and failures are only logged.
                SendServerSessionKeyAsync(pendingPipe.Request, serverSessionKey, certificate, ct).RunningInBackground();
            }
            else
            {
                var connectionId = pendingPipe.ConnectionId;
                var clientSessionKey = ReadClientSessionKey(webRequest);
                var remoteIdentity = pendingPipe.Request.Identity;
                var clientCertificate = pendingPipe.ClientCertificate;

                // The pipe writes through the opening request's response stream but takes its Uri
                // and remote endpoint from this second post.
                var pipe = AddPipe(pendingPipe, webRequest, clientSessionKey, connectionId, remoteIdentity, clientCertificate);

                // Registration failures are logged inside AddConnectionAsync and do not reach the
                // requester.
                AddConnectionAsync(pipe, ct).FailOnFaulted();
            }
        }

        PendingPipe AddPendingPipe(WebRequest webRequest, ConnectionId connectionId, Common.Security.SessionKey serverSessionKey)
        {
            var pendingPipe = new PendingPipe(connectionId, webRequest, serverSessionKey);

            lock (syncRoot)
            {
                pendingPipes[connectionId] = pendingPipe;
            }

            return pendingPipe;
        }

        HttpServerPipe AddPipe(PendingPipe pendingPipe, WebRequest webRequest, Common.Security.SessionKey clientSessionKey, ConnectionId connectionId, IIdentity remoteIdentity, X509Certificate2 certificate)
        {
            var httpPipe = CreateHttpServerPipe(pendingPipe, webRequest, clientSessionKey, connectionId, remoteIdentity, certificate);

            lock (syncRoot)
            {
                httpPipes[connectionId] = httpPipe;
            }

            return httpPipe;
        }

        X509Certificate2 ReadClientCertificate(WebRequest webRequest)
        {
            var clientCertificateText = ReadString(webRequest);
            var clientCertificate = securityService.DeserializePublicCertificate(clientCertificateText);
            return clientCertificate;
        }

        HttpServerPipe CreateHttpServerPipe(PendingPipe pendingPipe, WebRequest webRequest, Common.Security.SessionKey clientSessionKey, ConnectionId connectionId, IIdentity remoteIdentity, X509Certificate2 certificate)
        {
            var stream = new AsyncStream(pendingPipe.Request.ResponseStream);
            var serverSessionKey = pendingPipe.ServerSessionKey;

            return new HttpServerPipe(
                securityService,
                connectionId,
                remoteIdentity,
                certificate,
                clientSessionKey,
                serverSessionKey,
                stream,
                webRequest.Uri,
                webRequest.RemoteEndPoint,
                pendingPipe.PipeClosedTcs);
        }

        async Task SendServerSessionKeyAsync(WebRequest webRequest, Common.Security.SessionKey serverSessionKey, X509Certificate2 clientCertificate, CancellationToken ct)
        {
            try
            {
                // The server session key is serialized with the public key taken from the
                // certificate the client posted.
                var clientPublicKey = securityService.GetPublicKey(clientCertificate);
                var stream = new AsyncStream(webRequest.ResponseStream);
                var sessionKeyText = securityService.SerializeSessionKey(serverSessionKey, clientPublicKey);
                await WriteStringAsync(stream, sessionKeyText, ct);
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to send server session key to client, {0}", ex);
            }
        }

        async Task AddConnectionAsync(IPipe pipe, CancellationToken ct)
        {
            try
            {
                await connectionService.AddAcceptedConnectionAsync(pipe, ct);
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to add connection {0}, {1}", pipe, ex);
            }
        }

        Common.Security.SessionKey ReadClientSessionKey(WebRequest webRequest)
        {
            var sessionKeyText = ReadString(webRequest);
            // This mirrors SendServerSessionKeyAsync: the client's key text is read back with the
            // server's own key pair.
            var serverKeys = peerCertificate.PublicPrivateKeyPair;
            return securityService.DeserializeSessionKey(sessionKeyText, serverKeys);
        }

        static string ReadString(WebRequest webRequest)
        {
            var data = webRequest.RequestData;
            // The whole request body is one string; unlike responses, request bodies are not split
            // into packets.
            return Encoding.UTF8.GetString(data);
        }

        static ConnectionId GetChannelId(WebRequest webRequest)
        {
            // Drops the leading slash, so a path of "/3f2a" yields the id text "3f2a".
            var channelIdText = webRequest.Uri.AbsolutePath.Substring(1);
            return new ConnectionId(channelIdText);
        }

        void RemovePipeWhenClosed(Task closedTask, ConnectionId connectionId)
        {
            // ContinueWith runs whether the task succeeds, faults or is cancelled, so both
            // dictionaries are cleared in every case.
            closedTask.ContinueWith(_ =>
            {
                lock (syncRoot)
                {
                    pendingPipes.Remove(connectionId);
                    httpPipes.Remove(connectionId);
                }
            });
        }

        static bool IsNewConnection(WebRequest webRequest)
        {
            // Example: a POST to "/" with 0 bytes is a new connection, but a POST to "/" with a
            // body goes to AddPostDataAsync, where "" becomes the channel id.
            return webRequest.RequestData.Length == 0 && webRequest.Uri.AbsolutePath == "/";
        }

        static bool IsCloseConnection(WebRequest webRequest)
        {
            // Example: a GET to "/3f2a" closes that channel, while a GET to "/" with an empty body
            // was already taken as a new connection.
            return webRequest.Method == "GET" && webRequest.Uri.AbsolutePath != "/";
        }

        async Task SendConnectionInfoAsync(ConnectionId connectionId, WebRequest webRequest, CancellationToken ct)
        {
            var stream = new AsyncStream(webRequest.ResponseStream);

            // The client reads these packets in this order: first the channel id, then the server
            // certificate. The server session key comes later as a third packet.
            await SendChannelIdAsync(stream, connectionId, ct);
            await SendServerCertificateAsync(stream, ct);

            await stream.FlushAsync(ct);
        }

        async Task SendChannelIdAsync(AsyncStream stream, ConnectionId connectionId, CancellationToken ct)
        {
            var connectionIdText = connectionId.ToString();
            await WriteStringAsync(stream, connectionIdText, ct);
        }

        async Task SendServerCertificateAsync(AsyncStream stream, CancellationToken ct)
        {
            var serverCertificate = peerCertificate.PublicCertificate;
            var serverCertificateText = securityService.SerializePublicCertificate(serverCertificate);
            await WriteStringAsync(stream, serverCertificateText, ct);
        }

        static async Task WriteStringAsync(AsyncStream stream, string text, CancellationToken ct)
        {
            var data = Encoding.UTF8.GetBytes(text);
            // Each string goes out as one packet of its UTF-8 bytes.
            await stream.WritePacketAsync(data, ct);
        }

        class PendingPipe
        {
            /// <summary>
            /// Null until the first handshake post, and the null check is what picks the handshake
            /// step. It is read under the lock in AddPostDataAsync but written outside it in
            /// InitHttpPipe.
            /// </summary>
            readonly Volatile<X509Certificate2> clientCertificate = new Volatile<X509Certificate2>();

            public PendingPipe(ConnectionId connectionId, WebRequest request, Common.Security.SessionKey serverSessionKey)
            {
                ConnectionId = connectionId;
                Request = request;
                ServerSessionKey = serverSessionKey;
                // Awaited by the opening request in AddConnectionAsync and passed to the
                // HttpServerPipe, so whichever side completes it ends the long-lived request and
                // triggers dictionary cleanup.
                PipeClosedTcs = new TaskCompletionSource<bool>();
            }

            public X509Certificate2 ClientCertificate
            {
                get { return (X509Certificate2)clientCertificate; }
                set { clientCertificate.Set(value); }
            }

            public ConnectionId ConnectionId { get; private set; }
            public WebRequest Request { get; private set; }
            public Common.Security.SessionKey ServerSessionKey { get; private set; }
            public TaskCompletionSource<bool> PipeClosedTcs { get; private set; }
        }
    }
}
