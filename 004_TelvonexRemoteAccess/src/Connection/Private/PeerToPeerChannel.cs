using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// Data channel over a direct peer to peer stream. The channel holds the stream it was given,
    /// and Close closes that stream.
    /// </summary>
    internal class PeerToPeerChannel : IDataChannel
    {
        /// <summary>
        /// Constructor for peer to peer <see cref="PeerToPeerChannel"/>
        /// </summary>
        /// <param name="stream">Connected data peer to peer stream</param>
        public PeerToPeerChannel(IStreamWrapper stream)
        {
            DataStream = stream;
        }

        /// <summary>
        /// Gets data stream used for communicating peer to peer
        /// </summary>
        public IStreamWrapper DataStream { get; private set; }

        /// <summary>
        /// Closes peer to peer channel
        /// </summary>
        public void Close()
        {
            DataStream.Close();
        }
    }
}
