using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// One channel serves one client session at a time; it reads device messages on a background
    /// loop and relays them to the listener attached by ReadToStreamAsync.
    /// </summary>
    internal class CommunicationChannel : ICommunicationChannel
    {
        private const int BufferSize = 4096;
        private readonly IRemoteAccessAcapProtocolService protocolService;
        private readonly CancellationTokenSource cts;
        private readonly IStreamWrapper communicationStream;

        /// <summary>
        /// Holds a reference to the underlying data channel
        /// </summary>
        private readonly IDataChannel dataChannel;

        /// <summary>
        /// Unique id to track the channel
        /// </summary>
        private readonly Guid channelId = Guid.NewGuid();

        /// <summary>
        /// Unique id to track the transactions (client - to - device)
        /// </summary>
        private Guid sessionId;

        /// <summary>
        /// The IStreamWrapper to the tcp client
        /// </summary>
        private IStreamWrapper listener; 

        private ITcpClient clientTcpClient;
        private TaskCompletionSource<bool> readerTcs;
        /// <summary>
        /// Volatile because the writer sets this flag while the background reader loop reads it on
        /// another thread.
        /// </summary>
        private volatile bool awaitingPeerAcknowledgement;
																													 
		/// <summary>
		/// Initializes a new instance of the <see cref="CommunicationChannel"/> class.
		/// </summary>
		/// <param name="protocolService">The protocol service.</param>
		/// <param name="parameters">The parameters.</param>
		public CommunicationChannel(IRemoteAccessAcapProtocolService protocolService, CommunicationChannelParameters parameters)
        {
            this.sessionId = Guid.NewGuid();
            this.protocolService = protocolService;
            this.DeviceSerialNumber = parameters.DeviceSerialNumber;
            this.communicationStream = parameters.DataChannel.DataStream;
            this.dataChannel = parameters.DataChannel;

            this.cts = new CancellationTokenSource();
            
            this.readerTcs = new TaskCompletionSource<bool>();
            // The reader starts at construction, so device messages are consumed even before any
            // client attaches; with no listener their content is dropped.
            this.StartReaderAsync(this.cts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Gets a value indicating whether the channel has faulted.
        /// </summary>
        /// <value><c>true</c> if the channel has faulted and cannot be reused; otherwise, <c>false</c>.</value>
        public bool HasFaulted { get; private set; }

        /// <summary>
        /// Gets the device serial number.
        /// </summary>
        /// <value>The device serial number.</value>
        public DeviceSerialNumber DeviceSerialNumber { get; private set; }

        /// <summary>
        /// Close the internal data channel
        /// </summary>
        public void Close()
        {
            // Observing the faulted task's exceptions here keeps cancellation and remote access
            // errors from escaping when the channel is closed.
            if (this.readerTcs.Task.IsFaulted && this.readerTcs.Task.Exception != null)
            {
                this.readerTcs.Task.Exception.Handle(e => e is OperationCanceledException || e is RemoteAccessException); // Dont want to throw since the calling thread is already terminating.
            }

            this.dataChannel.Close();
            Log.Debug("Channel closed {0} - {1} - {2}", this.DeviceSerialNumber, this.sessionId, this.channelId);

            // Cancel runs after the data channel is closed so the reader loop stops; the check
            // avoids cancelling twice when Close is called again.
            if (!this.cts.IsCancellationRequested)
            {
                this.cts.Cancel();
            }
        }

        /// <summary>
        /// Each call starts a new session; the returned task completes when the device ends the
        /// transmission or acknowledges end of transmission.
        /// </summary>
        public Task ReadToStreamAsync(ITcpClient tcpClient, IStreamWrapper clientStream, CancellationToken ct)
        {
            if (this.readerTcs.Task.IsFaulted && this.readerTcs.Task.Exception != null)
            {
                // A faulted reader means the channel cannot be reused, so the old faulted task is
                // returned and the caller sees its exception.
                return this.readerTcs.Task; // throw on faulted task
            }

            this.sessionId = Guid.NewGuid();
            // This is reset before the new completion source is made, so an acknowledgement from
            // the earlier session is not taken as the end of this one.
            this.awaitingPeerAcknowledgement = false;
            this.readerTcs = new TaskCompletionSource<bool>();
            this.listener = clientStream;
            this.clientTcpClient = tcpClient;
            return this.readerTcs.Task;
        }

        public async Task WriteFromStreamAsync(IStreamWrapper clientStream, CancellationToken ct)
        {
            var buffer = new byte[BufferSize];
            int readBytes;
            // A read of zero means the client closed its stream or the read failed, and either
            // case ends the upload.
            while ((readBytes = await ReadFromClientAsync(clientStream, ct, buffer)) != 0)
            {
                // A local copy is taken so the deferred trace lambda formats the byte count of
                // this pass.
                int localReadBytes = readBytes;
                Log.Trace(() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "Send request to peer on session {0}\n{1}", this.sessionId, System.Text.Encoding.UTF8.GetString(buffer, 0, localReadBytes)));
                // A trimmed copy is sent because the buffer is reused on the next read; for
                // example, 1200 bytes read sends an array of 1200.
                await this.protocolService.SendWebDataMessageAsync(this.communicationStream, buffer.Take(readBytes).ToArray(), ct);
            }

            Log.Debug("Client stream closed, waiting for peer ACK on session: {0}", this.sessionId);
            // This is set before end of transmission is sent, so the reader already treats the
            // acknowledgement and late write failures as the end of the session.
            this.awaitingPeerAcknowledgement = true;

            // In some cases (when browser is using keep-alive) we do not receive a ack because the device has already responded (resulting in reader closing the tcs) to the last request of the client.
            // If we try to send EOT to the device shortly after the device has responded to last request, it results in an IOException when trying to Send on the underlying socket
            if (!this.readerTcs.Task.IsCompleted)
            {
                await this.protocolService.SendEndOfTransmissionPacketAsync(this.communicationStream, ct);
            }
        }

        public async Task SendMessageAsync(byte[] message,  CancellationToken ct)
        {
            await this.protocolService.SendWebDataMessageAsync(this.communicationStream, message, ct);
        }

        public async Task SendPortAsync(int port, CancellationToken ct)
        {
            await this.protocolService.SendPortMessageAsync(this.communicationStream, port, ct);
        }

        public void Dispose()
        {
            this.Close();
            this.cts.Dispose();
        }

        /// <summary>
        /// Cancellation and stream errors are logged and mapped to zero, so the caller ends the
        /// upload the same way it does on a normal close.
        /// </summary>
        private static async Task<int> ReadFromClientAsync(IStreamWrapper clientStream, CancellationToken ct, byte[] buffer)
        {
            try
            {
                return await clientStream.ReadAsync(buffer, 0, buffer.Length, ct);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Copy from client stream to communication channel was cancelled.");
            }
            catch (RemoteAccessEndOfStreamException ex)
            {
                Log.Debug("Copy from client stream to communication channel was closed: {0}", ex.Message);
            }
            catch (RemoteAccessStreamException ex)
            {
                Log.Debug("Copy from client stream to communication channel failed: {0}", ex);
            }

            return 0;
        }

        private async Task StartReaderAsync(CancellationToken ct)
        {
            Log.Trace("Starting reader for session: {0}", this.sessionId);
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    // Each pass reads one message; only cancellation or a remote access error
                    // leaves the loop.
                    await this.ReadFromCommunicationStreamAsync(ct);
                }
            }
            catch (OperationCanceledException ex)
            {
                // Any exit through an exception marks the channel unusable, which makes the pool
                // discard it instead of reusing it.
                this.HasFaulted = true;
                this.readerTcs.TrySetException(ex);
            }
            catch (RemoteAccessException ex)
            {
                this.HasFaulted = true;
                this.readerTcs.TrySetException(ex);
            }
        }

        private async Task ReadFromCommunicationStreamAsync(CancellationToken ct)
        {
            var webDataMessage = await this.protocolService.ReadWebDataMessageAsync(this.communicationStream, ct);

            // The acknowledgement only ends the session after this side has sent end of
            // transmission; at any other time it falls through to the checks below.
            if (this.awaitingPeerAcknowledgement && webDataMessage.Operation == Operation.EndOfTransmissionAck)
            {
                Log.Debug("Received EndOfTransmissionAck from device {0} - {1} - {2}", this.DeviceSerialNumber, this.sessionId, this.channelId);
                this.RemoveListener();
            }
            else if (!webDataMessage.HasContent)
            {
                Log.Debug("Received end of transmission from device {0} - {1} - {2}", this.DeviceSerialNumber, this.sessionId, this.channelId);
                if (this.listener != null && this.clientTcpClient != null)
                {
                    Log.Debug("Send end of stream to client.");
                    // Only the client's write side is closed, which signals end of response to the
                    // client while leaving the socket open.
                    this.clientTcpClient.CloseWrite();
                }

                this.RemoveListener();
            }
            else
            {
                Log.Trace(() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "Received response from peer on session: {0} \n {1}", this.sessionId, Encoding.UTF8.GetString(webDataMessage.Message)));
                if (this.listener != null)
                {
                    await this.WriteDataMessageAsync(webDataMessage, ct);
                }
            }
        }

        private async Task WriteDataMessageAsync(WebDataMessage webDataMessage, CancellationToken ct)
        {
            try
            {
                // The write is limited to the message length and does not assume the whole array
                // holds payload.
                await this.listener.WriteAsync(webDataMessage.Message, 0, webDataMessage.Length, ct);
            }
            catch (RemoteAccessStreamException)
            {
                // After the client has closed its stream, a failed write to it is expected and
                // ignored; at any other time it faults the reader.
                if (this.awaitingPeerAcknowledgement)
                {
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// The listener is cleared before the task completes so no later device data reaches a
        /// finished session.
        /// </summary>
        private void RemoveListener()
        {
            this.listener = null;
            this.clientTcpClient = null;
            this.readerTcs.TrySetResult(true);
        }
    }
}
