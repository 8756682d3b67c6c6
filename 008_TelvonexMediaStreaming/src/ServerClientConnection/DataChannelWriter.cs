/*
 * Writes byte chunks to a data channel and turns a dropped client connection into a quiet
 * shutdown. A failed write is unwrapped from DataStreamingException to an IOException and then to
 * a SocketException. An aborted, reset or timed-out connection marks the writer closed and invokes
 * the optional callback, while other failures throw MediaException. While the writer is closed,
 * writes are dropped until Start clears the flag.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.ServerClientConnection
{
    /// <summary>
    /// This filter is used to write to a client connection. This filter wraps a <see cref="IExtendedDataChannel"/>
    /// which must already be bound. If a connection is lost, the optional action given at creation of this
    /// channel is called.
    /// </summary>
    public class DataChannelWriter : IByteWriteFilter
    {
        private readonly ILog log = Log.Create();
        private readonly IExtendedDataChannel dataChannel;
        /// <summary>
        /// This callback is optional. If it is null, a lost connection only marks the writer
        /// closed.
        /// </summary>
        private readonly Action channelClosedAction;
        private bool isChannelClosed;

        public DataChannelWriter(IExtendedDataChannel dataChannel, Action channelClosedAction = null)
        {
            this.dataChannel = dataChannel;
            this.channelClosedAction = channelClosedAction;
        }

        #region IBaseFilter

        public void Start()
        {
            // Clearing the flag lets a restarted pipeline write again after an earlier connection
            // loss.
            this.isChannelClosed = false;
        }

        public void Stop()
        {
        }

        #endregion

        #region IByteWriteFilter

        public void Write(byte[] data)
        {
            if (this.isChannelClosed)
            {
                this.log.Trace("Ignoring data because the data channel is closed.");
                return;
            }

            this.InternalWrite(data, data.Length);
        }

        public void Write(byte[] data, int dataSize)
        {
            if (this.isChannelClosed)
            {
                this.log.Trace("Ignoring data because the data channel is closed.");
                return;
            }

            this.InternalWrite(data, dataSize);
        }

        private void InternalWrite(byte[] data, int count)
        {
            this.log.Trace($"before write to output {count} bytes");

            try
            {
                // Writing starts at offset 0, so only the first count bytes of data are sent.
                this.dataChannel.Write(data, 0, count, CancellationToken.None);
            }
            catch (OperationCanceledException oce)
            {
                this.log.Info("DataChannel has been canceled.");
                throw new MediaException(oce, "The underlying channel was canceled.");
            }
            catch (DataStreamingException ex)
            {
                var ioex = ex.InnerException as System.IO.IOException;

                // Any failure whose cause is not a SocketException is treated as a lost connection
                // and rethrown.
                if (ioex == null)
                    throw new MediaException("Client connection lost.", ex);

                var socketEx = ioex.InnerException as SocketException;

                if (socketEx == null)
                    throw new MediaException("Client connection lost.", ex);

                switch (socketEx.SocketErrorCode)
                {
                    // These three codes mean the peer is gone. They end writing without an
                    // exception so the callback can shut the pipeline down.
                    case SocketError.ConnectionAborted:
                    case SocketError.ConnectionReset:
                    case SocketError.TimedOut:
                        {
                            this.log.Info($"Connection closed: {socketEx.SocketErrorCode}");
            
                            // The flag is set before the callback runs, so later writes, including
                            // any the callback triggers, are ignored rather than retried.
                            this.isChannelClosed = true;

                            // call client connection to shutdown this output pipeline
                            if (this.channelClosedAction != null)
                                this.channelClosedAction();
                        
                            return;
                        }
                    default:
                        // Other socket errors still reach the caller, with the error code included
                        // in the message.
                        throw new MediaException(ex, "Client connection lost. Socket error: {0}", socketEx.SocketErrorCode);
                }
            }

            // This line is reached only after a successful write, because the closed-connection
            // path returns early.
            this.log.Trace("after write to output");
        }

        #endregion
    }
}
