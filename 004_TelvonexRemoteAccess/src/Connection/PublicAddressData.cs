using Telvonex.Core.Contracts;
using System.Net;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// Contains a combination of the public mapped IP address found using STUN and the associated local end point
    /// </summary>
    internal class PublicAddressData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PublicAddressData"/> class.
        /// </summary>
        /// <param name="localIpEndPoint">The local IP end point.</param>
        /// <param name="mappedEndPoint">The mapped end point.</param>
        public PublicAddressData(IPEndPoint localIpEndPoint, IPEndPoint mappedEndPoint)
        {
            // Both end points are checked before anything is stored, so a failed check leaves no
            // partly built instance.
            Parameter.RequiresNotNull(localIpEndPoint);
            Parameter.RequiresNotNull(mappedEndPoint);

            // The local end point is kept beside the mapped one because the public mapping is only
            // valid for the local socket it was found from.
            this.LocalIpEndPoint = localIpEndPoint;
            this.MappedEndPoint = mappedEndPoint;
        }

        /// <summary>
        /// Gets the local IP end point.
        /// </summary>
        /// <value>
        /// The local IP end point.
        /// </value>
        public IPEndPoint LocalIpEndPoint { get; private set; }

        /// <summary>
        /// Gets the mapped IP end point.
        /// </summary>
        /// <value>
        /// The mapped IP end point.
        /// </value>
        public IPEndPoint MappedEndPoint { get; private set; }
    }
}
