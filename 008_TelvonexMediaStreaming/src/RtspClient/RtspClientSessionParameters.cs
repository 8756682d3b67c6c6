/*
 * Public options for opening an RTSP client session. The base URI and the user agent name are
 * required. Every other option has a default: both media kinds, no play range, basic
 * authentication allowed, ONVIF backchannel negotiation off and no callbacks. All values are fixed
 * once the constructor returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.TimeMapping;

namespace Telvonex.MediaStreaming.RtspClient
{
    public class RtspClientSessionParameters
    {
        public RtspClientSessionParameters(
            Uri baseUri,
            string userAgentName,
            IEnumerable<string> parameterNamesToGet = null,
            bool isOnlyVideoRequested = false,
            string playRange = null,
            bool allowBasicAuthentication = true,
            DateTime? nptStartTime = default,
            MediaTimeMappingUpdated mediaTimeMappingUpdated = null,
            Action<IRtspSessionController> publishController = null,
            bool onvifBackchannelNegotiationEnabled = false)
        {
            // A null base URI or user agent name fails here, before any field is set.
            Parameter.RequiresNotNull(baseUri);
            Parameter.RequiresNotNull(userAgentName);

            BaseUri = baseUri;
            UserAgentName = userAgentName;
            PublishController = publishController;
            // Null becomes an empty sequence; a non-null sequence is stored by reference without
            // copying, and unlike RtspClientSessionExtraData no callback is required for it.
            ParameterNamesToGet = parameterNamesToGet ?? Enumerable.Empty<string>();
            IsOnlyVideoRequested = isOnlyVideoRequested;
            PlayRange = playRange;
            AllowBasicAuthentication = allowBasicAuthentication;
            NptStartTime = nptStartTime;
            MediaTimeMappingUpdated = mediaTimeMappingUpdated;
            OnvifBackchannelNegotiationEnabled = onvifBackchannelNegotiationEnabled;
        }

        public Uri BaseUri { get; private set; }

        public string UserAgentName { get; private set; }

        public IEnumerable<string> ParameterNamesToGet { get; private set; }

        public bool IsOnlyVideoRequested { get; private set; }

        public string PlayRange { get; private set; }

        public bool AllowBasicAuthentication { get; private set; }

        public DateTime? NptStartTime { get; private set; }

        public MediaTimeMappingUpdated MediaTimeMappingUpdated { get; private set; }

        public bool OnvifBackchannelNegotiationEnabled { get; }

        /// <summary>
        /// May be null when the caller does not want the session controller.
        /// </summary>
        public Action<IRtspSessionController> PublishController { get; }
    }
}
