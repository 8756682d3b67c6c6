/*
 * Finds the public address a STUN server sees for this host over a TCP connection.
 * GetMappedAddressAsync takes a fresh client from the provider and connects it. It sends a
 * header-only binding request, tagged with a new transaction id, through the TURN request sender
 * and hands the response to the binding parser. Connection failures of known kinds are logged and
 * rewrapped as RemoteAccessException, and the client is closed whatever the outcome.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn;
using Telvonex.RemoteAccess.Turn.Net;

namespace Telvonex.RemoteAccess.Lookup.Private
{
    using Core.Contracts;

    internal class StunLookupService : IStunLookupService
    {
        private readonly Func<IReusableSocketTcpClient> controlConnectionTcpClientProvider;
        private readonly IStunBindingResponseParser stunBindingResponseParser;
        private readonly ITurnRequestSender turnRequestSender;

        public StunLookupService(Func<IReusableSocketTcpClient> controlConnectionTcpClientProvider, IStunBindingResponseParser stunBindingResponseParser, ITurnRequestSender turnRequestSender)
        {
            this.controlConnectionTcpClientProvider = controlConnectionTcpClientProvider;
            this.stunBindingResponseParser = stunBindingResponseParser;
            this.turnRequestSender = turnRequestSender;
        }

        /// <summary>
        /// Asynchronously retrieves the mapped IP address using a standalone stun server.
        /// </summary>
        /// <param name="stunServerIp">The server to contact.</param>
        /// <param name="ct">A cancellation token for cancelling the current operation.</param>
        /// <returns>The outgoing IP address or a failed result.</returns>
        /// <exception cref="RemoteAccessException" />
        public async Task<PublicAddressData> GetMappedAddressAsync(IPEndPoint stunServerIp, CancellationToken ct)
        {
            Parameter.RequiresNotNull(stunServerIp);

            // Each lookup takes a new client from the provider and closes it when the lookup ends.
            var stunLookupClient = controlConnectionTcpClientProvider();
            // The finally block closes the client also when connecting, sending or parsing throws.
            try
            {
                var stunserver = await GetStunServerClientAsync(stunLookupClient, stunServerIp, ct);
                // The same transaction id goes into the request header and into the TurnRequest,
                // which carries it alongside the request bytes.
                var transactionId = RequestBuilderMethods.CreateTransactionId();
                var request = CreateStunBindingRequest(transactionId);
                var turnRequest = new TurnRequest(stunserver.Stream, request, transactionId);
                var response = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                var mappedAddress = stunBindingResponseParser.ParseStunBindingResponse(response);

                // The result pairs the local endpoint captured right after connecting with the
                // mapped endpoint the server reported.
                return new PublicAddressData(stunserver.LocalIpEndPoint, mappedAddress);
            }
            finally
            {
                stunLookupClient.Close();
            }
        }

        /// <summary>
        /// Connects the given client and captures its local endpoint and wrapped stream. Socket
        /// failures are logged as warnings, and IO, invalid-operation and proxy failures as info.
        /// All four become RemoteAccessException with the original as inner exception, while any
        /// other exception type passes through unchanged.
        /// </summary>
        private async Task<StunServerConnectionData> GetStunServerClientAsync(IReusableSocketTcpClient stunLookupClient, IPEndPoint server, CancellationToken ct)
        {
            try
            {
                await stunLookupClient.ConnectAsync(server, ct);
                var stream = stunLookupClient.GetStream();
                return new StunServerConnectionData(stunLookupClient.LocalIpEndPoint, stream);
            }
            catch (SocketException sexc)
            {
                Log.Warn("Could not connect to stun server {0}. {1}", server, sexc);
                throw new RemoteAccessException("Could not connect to stun server", sexc);
            }
            catch (IOException ioexc)
            {
                Log.Info("Could not connect to stun server: {0}. {1}", server, ioexc);
                throw new RemoteAccessException("Could not connect to stun server.", ioexc);
            }
            catch (InvalidOperationException ioexc)
            {
                // This branch is worded for a stream requested from a client that is not
                // connected.
                Log.Info("The TcpClient is not connected to the stun server: {0}. {1}", server, ioexc);
                throw new RemoteAccessException("Could not get stream from stun server connection.", ioexc);
            }
            catch (RemoteAccessProxyException rapexc)
            {
                Log.Info("Could not connect to the stun server {0} through proxy. {1}", server, rapexc);
                throw new RemoteAccessException("Could not get stream from stun server connection.", rapexc);
            }
        }

        /// <summary>
        /// Builds only the STUN header: a binding message type, zero body length and the
        /// transaction id, with no attributes following.
        /// </summary>
        private static byte[] CreateStunBindingRequest(byte[] transactionId)
        {
            return RequestBuilderMethods.CreateStunHeader(StunRequestMessage.StunBindingMessage, TurnConstants.ZeroMessageLength, transactionId);
        }

        /// <summary>
        /// Holds what GetStunServerClientAsync learned from the connection, so the caller can send
        /// the request on the stream and report the local endpoint.
        /// </summary>
        private class StunServerConnectionData
        {
            public StunServerConnectionData(IPEndPoint localIpEndPoint, IStreamWrapper stream)
            {
                LocalIpEndPoint = localIpEndPoint;
                Stream = stream;
            }

            public IPEndPoint LocalIpEndPoint { get; private set; }

            public IStreamWrapper Stream { get; private set; }
        }
    }
}
