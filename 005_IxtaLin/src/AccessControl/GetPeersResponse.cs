namespace IxtaLin.AccessControl
{
    using System.Collections.Generic;

    /// <summary>
    /// Gets the list of peers
    /// </summary>
    public class GetPeersResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPeersResponse"/> class.
        /// </summary>
        /// <param name="self">The current access control device.</param>
        /// <param name="peers">List of peers.</param>
        public GetPeersResponse(AccessControlPeer self, IEnumerable<AccessControlPeer> peers)
        {
            // Self describes the device that was asked, kept apart from the sequence of peers.
            this.Self = self;
            // The peers sequence is stored by reference without copying or a null check.
            this.Peers = peers;
        }

        /// <summary>
        /// Gets the current access control device.
        /// </summary>
        public AccessControlPeer Self { get; private set; }

        /// <summary>
        /// Gets the list of peers.
        /// </summary>
        public IEnumerable<AccessControlPeer> Peers { get; private set; }
    }
}
