namespace Telvonex.Web.Rmr
{
    /// <summary>
    /// ToRmrResponse builds this public copy of RalnonoRemoteAccessSessionResponse. Most constructor
    /// parameters are int or long, so a swapped argument still compiles and silently moves a value
    /// into the wrong property.
    /// </summary>
    public class RmrResponse
    {
        public RmrResponse(long totalRelayBytes, int overageLimit, int warningLimit, long totalRelayBytesStreamed, long relayBytesLeftToStream, long relayBytesOverage, long relayOverageBytesLeftToStream, string streamProfile, int reportInterval, string error, string subscription, bool allowRelayTraffic, bool allowRelayOverage, string subscriptionAddress)
        {
            this.TotalRelayBytes = totalRelayBytes;
            this.OverageLimit = overageLimit;
            this.WarningLimit = warningLimit;
            this.TotalRelayBytesStreamed = totalRelayBytesStreamed;
            this.RelayBytesLeftToStream = relayBytesLeftToStream;
            this.RelayBytesOverage = relayBytesOverage;
            this.RelayOverageBytesLeftToStream = relayOverageBytesLeftToStream;
            this.StreamProfile = streamProfile;
            this.ReportInterval = reportInterval;
            this.Error = error;
            this.Subscription = subscription;
            this.AllowRelayTraffic = allowRelayTraffic;
            this.AllowRelayOverage = allowRelayOverage;
            this.SubscriptionAddress = subscriptionAddress;
        }

        public long TotalRelayBytes { get; }

        public int OverageLimit { get; }

        public int WarningLimit { get; }

        public long TotalRelayBytesStreamed { get; }

        public long RelayBytesLeftToStream { get; }

        public long RelayBytesOverage { get; }

        public long RelayOverageBytesLeftToStream { get; }

        public string StreamProfile { get; }

        /// <summary>
        /// This is taken unchanged from the JSON "reportInterval" field, and no unit is applied
        /// here.
        /// </summary>
        public int ReportInterval { get; }

        public string Error { get; }

        public string Subscription { get; }

        public bool AllowRelayTraffic { get; }

        public bool AllowRelayOverage { get; }

        /// <summary>
        /// This comes from the JSON field "subscriptionUrl", through
        /// RalnonoRemoteAccessSessionResponse.SubscriptionText.
        /// </summary>
        public string SubscriptionAddress { get; }
    }
}
