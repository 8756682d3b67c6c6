/*
 * Carries the device endpoint and timeout returned by peer-to-peer negotiation; a null endpoint is
 * rejected, while the timeout is stored unchecked.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Net;
    using Telvonex.Core.Contracts;

    internal class PeerToPeerResponse
    {
        public PeerToPeerResponse(IPEndPoint deviceEndPoint, TimeSpan timeout)
        {
            Parameter.RequiresNotNull(deviceEndPoint, nameof(deviceEndPoint));

            this.DeviceEndPoint = deviceEndPoint;
            this.Timeout = timeout;
        }

        public IPEndPoint DeviceEndPoint { get; private set; }

        public TimeSpan Timeout { get; }
    }
}
