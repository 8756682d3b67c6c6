/*
 * Pairs an outgoing RTSP request with the authorization header used for it; both are fixed at
 * construction and neither is checked for null.
 */
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspRequestData
    {
        public RtspRequestData(RtspRequest rtspRequest, IAuthorizationHeader authorizationHeader)
        {
            RtspRequest = rtspRequest;
            AuthorizationHeader = authorizationHeader;
        }

        public RtspRequest RtspRequest  { get; }

        public IAuthorizationHeader AuthorizationHeader { get; }
    }
}
