/*
 * Pairs a local IP endpoint with a mapped endpoint. The constructor rejects a null for either one,
 * and both properties are set only there, so they stay fixed after construction.
 */
using System.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    using Telvonex.Core.Contracts;

    internal class PublicAddressData
    {
        #region Constructors

        public PublicAddressData(IPEndPoint localIpEndPoint, IPEndPoint mappedEndPoint)
        {
            Parameter.RequiresNotNull(localIpEndPoint);
            Parameter.RequiresNotNull(mappedEndPoint);

            this.LocalIpEndPoint = localIpEndPoint;
            this.MappedEndPoint = mappedEndPoint;
        }

        #endregion
        public IPEndPoint LocalIpEndPoint { get; private set; }
        public IPEndPoint MappedEndPoint { get; private set; }
    }
}
