using System;
using System.Net;

namespace Telvonex.MediaStreaming.OnvifAudio {
    /// <summary>
    /// Represents a connection behavior for media connections.
    /// </summary>
    public class OnvifBackchannelConnectionBehavior {
        /// <summary>
        /// Used when the caller passes null for the matching timeout.
        /// </summary>
        static readonly TimeSpan DefaultConnectTimeout = TimeSpan.FromSeconds(5);
        static readonly TimeSpan DefaultKeepConnectionTimeout = TimeSpan.FromSeconds(4);

        /// <summary>
        /// Initializes a new instance of the <see cref="OnvifBackchannelConnectionBehavior"/> class.
        /// </summary>
        /// <param name="descriptionUrl">The URL of the description.</param>
        /// <param name="credentials">The network credentials.</param>
        /// <param name="userAgentName">The name of the user agent.</param>
        /// <param name="allowBasicAuthentication">Indicates whether basic authentication is allowed.</param>
        /// <param name="interfaceId">The ID of the network interface.</param>
        /// <param name="connectTimeout">The connection timeout. Defaults to 5 seconds.</param>
        /// <param name="keepConnectionTimeout">The keep-connection timeout. Defaults to 4 seconds.</param>
        /// <param name="sourceSampleFrequencyHz">Optional fallback source sample frequency used for validation/resampling.</param>
        public OnvifBackchannelConnectionBehavior(
            Uri descriptionUrl,
            NetworkCredential credentials,
            string userAgentName,
            bool allowBasicAuthentication = true,
            string interfaceId = null,
            TimeSpan? connectTimeout = null,
            TimeSpan? keepConnectionTimeout = null,
            int? sourceSampleFrequencyHz = null) {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(descriptionUrl);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(credentials);
            Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(userAgentName);
            // Null means no source frequency is known, and the transmitter will then reject audio.
            // A value given must be positive.
            if (sourceSampleFrequencyHz.HasValue) {
                Telvonex.Core.Contracts.Parameter.Requires(sourceSampleFrequencyHz.Value > 0);
            }

            this.DescriptionUrl = descriptionUrl;
            this.Credentials = credentials;
            this.UserAgentName = userAgentName;
            this.AllowBasicAuthentication = allowBasicAuthentication;
            this.InterfaceId = interfaceId;
            // A null timeout falls back to the default. Zero or negative values are not checked
            // here.
            this.ConnectTimeout = connectTimeout ?? DefaultConnectTimeout;
            this.KeepConnectionTimeout = keepConnectionTimeout ?? DefaultKeepConnectionTimeout;
            this.SourceSampleFrequencyHz = sourceSampleFrequencyHz;
        }

        /// <summary>
        /// Gets the URL of the description.
        /// </summary>
        public Uri DescriptionUrl {
            get;
        }

        /// <summary>
        /// Gets the network credentials.
        /// </summary>
        public NetworkCredential Credentials {
            get;
        }

        /// <summary>
        /// Gets the name of the user agent.
        /// </summary>
        public string UserAgentName {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether basic authentication is allowed.
        /// </summary>
        public bool AllowBasicAuthentication {
            get;
        }

        /// <summary>
        /// Gets the ID of the network interface.
        /// </summary>
        public string InterfaceId {
            get;
        }

        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        public TimeSpan ConnectTimeout {
            get;
        }

        /// <summary>
        /// Gets the keep-connection timeout.
        /// </summary>
        public TimeSpan KeepConnectionTimeout {
            get;
        }

        /// <summary>
        /// Gets an optional fallback source sample frequency used for validation/resampling.
        /// </summary>
        public int? SourceSampleFrequencyHz {
            get;
        }
    }
}
