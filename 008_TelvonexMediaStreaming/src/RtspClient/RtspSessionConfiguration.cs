/*
 * Holds the settings for one RTSP client session. The constructor requires the description URL and
 * resource host, gives the user agent a default name when none is given, and copies every other
 * argument into a property unchanged. Properties with private setters can be changed only by code
 * inside this class; the get-only ones are fixed once the constructor returns.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using UriComponents = System.UriComponents;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspSessionConfiguration
    {
        // Method used to initialize the configuration object
        public RtspSessionConfiguration(
            Uri            descriptionUrl,
            ResourceHost   resourceHost,
            NetworkCredential? credentials               = null,
            bool           allowBasicAuthentication      = true,
            string?        userAgentName                 = null,
            bool           useCarelessMode               = false,
            string?        interfaceId                   = null,
            KeyValuePair<string, string>? customAuthenticationHeader = null,
            bool           onvifBackchannelNegotiationEnabled        = false,
            bool           allowMissingRtpInfoHeaderInPlayResponse   = false,
            bool           sendRtspKeepAlive             = false
            )
        {
            // Only these two arguments go through Parameter.RequiresNotNull; every other parameter
            // is optional.
            Parameter.RequiresNotNull(descriptionUrl);
            Parameter.RequiresNotNull(resourceHost);

            DescriptionUrl                    = descriptionUrl;
            ResourceHost                      = resourceHost;
            Credentials                       = credentials;
            AllowBasicAuthentication          = allowBasicAuthentication;
            // The ?? operator tests only for null, so an empty string is kept as the user agent,
            // while null becomes "Telvonex.MediaStreaming".
            UserAgentName                     = userAgentName ?? "Telvonex.MediaStreaming";
            UseCarelessMode                   = useCarelessMode;
            InterfaceId                       = interfaceId;
            CustomAuthenticationHeader        = customAuthenticationHeader;
            OnvifBackchannelNegotiationEnabled = onvifBackchannelNegotiationEnabled;
            AllowMissingRtpInfoHeaderInPlayResponse = allowMissingRtpInfoHeaderInPlayResponse;
            SendRtspKeepAlive                 = sendRtspKeepAlive;
        }

        /// <summary>
        /// Nothing in this class writes to these private setters after construction, so their
        /// values stay as the constructor stored them.
        /// </summary>
        public Uri DescriptionUrl { get; private set; }
        public ResourceHost ResourceHost { get; }
        public NetworkCredential? Credentials { get; private set; }
        public bool AllowBasicAuthentication { get; private set; }
        public string UserAgentName { get; private set; }
        public bool UseCarelessMode { get; private set; }
        public string? InterfaceId { get; private set; }
        /// <summary>
        /// This is a nullable struct, and its default of null means no custom header was supplied.
        /// </summary>
        public KeyValuePair<string,string>? CustomAuthenticationHeader { get; }
        public bool OnvifBackchannelNegotiationEnabled { get; }
        public bool AllowMissingRtpInfoHeaderInPlayResponse { get; }
        public bool SendRtspKeepAlive { get; }
    }
}
