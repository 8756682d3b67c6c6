/*
 * Front end for the TURN client: each public method turns its arguments into a request object and
 * delegates to one injected sender, reader or parser. Allocation comes first, because the nonce,
 * realm and endpoint in its AllocationResult feed every later connect, bind, refresh, permission
 * and read call. Send methods await a reply, while Write methods only put a request on the stream.
 * Refresh and permission replies, and peer connection attempts, can then be taken up by
 * ReadMessageAsync. Allocation and permission failures reported as TurnCommunicationException are
 * rethrown as RemoteAccessException.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn.Private.Allocate;
using Telvonex.RemoteAccess.Turn.Private.ConnectionAttempts;
using Telvonex.RemoteAccess.Turn.Private.CreatePermissions;
using Telvonex.RemoteAccess.Turn.Private.RefreshAllocation;
using Telvonex.RemoteAccess.Turn.Private.Connect;
using Telvonex.RemoteAccess.Turn.Private.ConnectionBind;

namespace Telvonex.RemoteAccess.Turn.Private
{
    internal class TurnService : ITurnService
    {
        private readonly IAllocateRequestSender allocateRequestSender;
        private readonly IConnectRequestSender connectRequestSender;
        private readonly IConnectionBindRequestSender connectionBindRequestSender;
        private readonly IRefreshAllocationRequestSender refreshAllocationRequestSender;
        /// <summary>
        /// Used only by ReadMessageAsync, to classify and parse refresh replies that arrive on the
        /// stream.
        /// </summary>
        private readonly IRefreshAllocationResponseParser refreshAllocationResponseParser;
        private readonly ICreatePermissionRequestSender createPermissionRequestSender;
        /// <summary>
        /// Used only by ReadMessageAsync, as are the connection attempt receiver and the turn
        /// reader below.
        /// </summary>
        private readonly ICreatePermissionResponseParser createPermissionResponseParser;
        private readonly IConnectionAttemptReceiver connectionAttemptReceiver;
        private readonly ITurnReader turnReader;

        public TurnService(IAllocateRequestSender allocateRequestSender, IConnectRequestSender connectRequestSender,
            IConnectionBindRequestSender connectionBindRequestSender,
            IRefreshAllocationRequestSender refreshAllocationRequestSender,
            IRefreshAllocationResponseParser refreshAllocationResponseParser,
            ICreatePermissionRequestSender createPermissionRequestSender,
            ICreatePermissionResponseParser createPermissionResponseParser,
            IConnectionAttemptReceiver connectionAttemptReceiver, ITurnReader turnReader)
        {
            this.allocateRequestSender = allocateRequestSender;
            this.connectRequestSender = connectRequestSender;
            this.connectionBindRequestSender = connectionBindRequestSender;
            this.refreshAllocationRequestSender = refreshAllocationRequestSender;
            this.refreshAllocationResponseParser = refreshAllocationResponseParser;
            this.createPermissionRequestSender = createPermissionRequestSender;
            this.createPermissionResponseParser = createPermissionResponseParser;
            this.connectionAttemptReceiver = connectionAttemptReceiver;
            this.turnReader = turnReader;
        }

        /// <summary>
        /// Wraps only TurnCommunicationException; other exceptions from the sender, including
        /// cancellation, reach the caller unchanged. The await sits inside the try so that failures
        /// of the asynchronous send are caught.
        /// </summary>
        public async Task<AllocationResult> AllocateRequestAsync(IStreamWrapper stream,
            NetworkCredential credentials, CancellationToken ct)
        {
            try
            {
                Log.Debug("Send Allocation request");
                var allocateRequest = new AllocateRequest(stream, credentials);
                return await allocateRequestSender.SendAllocateRequestAsync(allocateRequest, ct);
            }
            catch (TurnCommunicationException exception)
            {
                Log.Warn("Could not create a turn allocation. {0}", exception);
                throw new RemoteAccessException("Could not create Turn allocation", exception);
            }
        }

        /// <summary>
        /// Unlike the allocation call, this method has no null checks and no exception wrapping, so
        /// a null allocationResult fails when its nonce is read. The device address is passed as
        /// the request's peer.
        /// </summary>
        public async Task<ConnectResult> ConnectRequestAsync(IStreamWrapper stream,
            Device.DeviceSerialNumber deviceSerialNumber, AllocationResult allocationResult,
            NetworkCredential credentials, IPEndPoint deviceAddress, CancellationToken ct)
        {
            Log.Debug("Send Connect request");
            var connectRequest = new ConnectRequest(stream, deviceAddress, credentials, allocationResult.Nonce,
                allocationResult.Realm);
            return await connectRequestSender.SendAsync(connectRequest, ct);
        }

        /// <summary>
        /// Returns the sender's task without awaiting it, so errors surface only when the caller
        /// awaits. The connection id from the earlier Connect result is what ties this stream to
        /// that connection.
        /// </summary>
        public Task ConnectionBindAsync(IStreamWrapper stream, ConnectResult connectResult,
            NetworkCredential credentials, AllocationResult allocationResult, CancellationToken ct)
        {
            Log.Debug("Send Connect Bind request");
            var connectionBindRequest = new ConnectionBindRequest(connectResult.ConnectionId, stream, credentials,
                allocationResult.Nonce,
                allocationResult.Realm);
            return connectionBindRequestSender.SendAsync(connectionBindRequest, ct);
        }

        /// <summary>
        /// Argument checks run before any request is built. The returned task is the sender's task
        /// carrying a RefreshAllocationResult, but this signature exposes only completion or
        /// failure.
        /// </summary>
        public Task RefreshAllocationAsync(IStreamWrapper controlStream, AllocationResult allocationResult,
            NetworkCredential networkCredential, CancellationToken ct)
        {
            Log.Debug("Refresh Allocation");

            Parameter.RequiresNotNull(controlStream);
            Parameter.RequiresNotNull(allocationResult);
            Parameter.RequiresNotNull(networkCredential);

            var refreshAllocationRequest = new RefreshAllocationRequest(controlStream, allocationResult,
                networkCredential);
            return refreshAllocationRequestSender.SendRefreshAllocationRequestAsync(refreshAllocationRequest, ct);
        }

        /// <summary>
        /// Writes the refresh without waiting for a reply. A reply read later through
        /// ReadMessageAsync is recognized there by the refresh parser.
        /// </summary>
        public Task WriteRefreshAllocationAsync(IStreamWrapper controlStream, AllocationResult allocationResult,
            NetworkCredential networkCredential, CancellationToken ct)
        {
            Log.Trace("Write Allocation Refresh");

            Parameter.RequiresNotNull(controlStream);
            Parameter.RequiresNotNull(allocationResult);
            Parameter.RequiresNotNull(networkCredential);

            var refreshAllocationRequest = new RefreshAllocationRequest(controlStream, allocationResult,
                networkCredential);
            return refreshAllocationRequestSender.WriteRefreshAllocationRequestAsync(refreshAllocationRequest, ct);
        }

        /// <summary>
        /// Sends the delete form of the refresh. Apart from the single unauthorized retry inside
        /// the sender, failures are neither logged nor wrapped here.
        /// </summary>
        public async Task DeleteAllocationAsync(IStreamWrapper controlStream, AllocationResult allocationResult,
            NetworkCredential networkCredential, CancellationToken ct)

        {
            Parameter.RequiresNotNull(controlStream);
            Parameter.RequiresNotNull(allocationResult);
            Parameter.RequiresNotNull(networkCredential);

            var refreshAllocationRequest = new RefreshAllocationRequest(controlStream, allocationResult,
                networkCredential);
            await refreshAllocationRequestSender.SendDeleteAllocationRequestAsync(refreshAllocationRequest, ct);
        }

        /// <summary>
        /// The permission is requested for the allocation's IpEndPoint, and the request keeps its
        /// default of one retry attempt.
        /// </summary>
        public async Task<CreatePermissionResult> SendCreatePermissionRequestAsync(IStreamWrapper stream,
            AllocationResult allocationResult, NetworkCredential credential, CancellationToken ct)
        {
            Parameter.RequiresNotNull(stream);
            Parameter.RequiresNotNull(allocationResult);
            Parameter.RequiresNotNull(credential);
            try
            {
                Log.Debug("Send Create Permission request");
                var request = new CreatePermissionRequest(stream, allocationResult.IpEndPoint, credential,
                    allocationResult.Nonce, allocationResult.Realm);
                return await createPermissionRequestSender.SendAsync(request, ct);
            }
            catch (TurnCommunicationException exception)
            {
                Log.Warn("Could not create a permission request. {0}", exception);
                throw new RemoteAccessException("Could not create a permission request", exception);
            }
        }

        /// <summary>
        /// Write-only counterpart of the method above: the request is put on the stream without
        /// reading a reply, and a TurnCommunicationException is wrapped the same way.
        /// </summary>
        public async Task WriteCreatePermissionRequestAsync(IStreamWrapper controlStream,
            AllocationResult allocationResult,
            NetworkCredential controlChannelCredentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(controlStream);
            Parameter.RequiresNotNull(allocationResult);
            Parameter.RequiresNotNull(controlChannelCredentials);
            try
            {
                Log.Trace("Write Create Permission request");
                var request = new CreatePermissionRequest(controlStream, allocationResult.IpEndPoint,
                    controlChannelCredentials, allocationResult.Nonce,
                    allocationResult.Realm);
                await createPermissionRequestSender.WriteAsync(request, ct);
            }
            catch (TurnCommunicationException exception)
            {
                Log.Warn("Could not create a permission request. {0}", exception);
                throw new RemoteAccessException("Could not create a permission request", exception);
            }
        }

        public async Task<TurnMessage> ReadMessageAsync(IStreamWrapper stream, AllocationResult allocationResult,
            NetworkCredential credential, CancellationToken ct)
        {
            Parameter.RequiresNotNull(stream);
            Parameter.RequiresNotNull(allocationResult);
            Parameter.RequiresNotNull(credential);

            var message = await turnReader.ReceiveTurnAsync(stream,
                allocationResult.Nonce, allocationResult.Realm, credential, ct);

            Log.Debug($"Received a {message.MessageType} message");


            // Checks run in this order and the first match wins: peer connection attempts, then
            // refresh replies (success or error), then permission replies. A refresh error reply
            // is not returned; the parser raises it as an exception.
            if (connectionAttemptReceiver.IsConnectionAttempt(message))
                return connectionAttemptReceiver.Parse(message);

            if (refreshAllocationResponseParser.IsAllocationResponse(message))
                return refreshAllocationResponseParser.ParseRefreshAllocationResponse(message);

            if (createPermissionResponseParser.IsCreatePermissionResponse(message))
                return createPermissionResponseParser.ParseConnectResponse(message);

            // Any other message type ends the read with an exception rather than being skipped, so
            // an unexpected message interrupts the caller's read.
            throw new RemoteAccessException($"Received unknown MessageType {message.MessageType}");
        }
    }
}
