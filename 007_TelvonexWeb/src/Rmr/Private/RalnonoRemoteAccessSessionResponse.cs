/*
 * Models the JSON body returned by the status GET in RmrService.GetRmrStatusAsync. Newtonsoft
 * reads each value under the name in its JsonProperty. ToRmrResponse then copies every property,
 * one for one, into the public RmrResponse, so a field added here must also be added there and to
 * that call.
 */
using Newtonsoft.Json;

namespace Telvonex.Web.Rmr.Private
{
    internal class RalnonoRemoteAccessSessionResponse
    {
        /// <summary>
        /// Each parameter sets the property of the same name, and the parameter order matches both
        /// the property order and the order of RmrResponse's constructor.
        /// </summary>
        public RalnonoRemoteAccessSessionResponse(long totalRelayBytes, int overageLimit, int warningLimit, long totalRelayBytesStreamed, long relayBytesLeftToStream, long relayBytesOverage, long relayOverageBytesLeftToStream, string streamProfile, int reportInterval, string error, string subscription, bool allowRelayTraffic, bool allowRelayOverage, string subscriptionText)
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
            this.SubscriptionText = subscriptionText;
        }

        /// <summary>
        /// A field missing from the JSON leaves its default: 0 for counts, null for strings, false
        /// for the Allow flags. The byte counts are long, as a relay allowance passes
        /// int.MaxValue (2147483647) bytes.
        /// </summary>
        [JsonProperty(PropertyName = "totalRelayBytes")]
        public long TotalRelayBytes { get; private set; }

        /// <summary>
        /// OverageLimit, WarningLimit and ReportInterval are int, unlike the long byte counts;
        /// RmrService applies no rule to any of them and only copies them into RmrResponse.
        /// </summary>
        [JsonProperty(PropertyName = "overageLimit")]
        public int OverageLimit { get; private set; }

        [JsonProperty(PropertyName = "warningLimit")]
        public int WarningLimit { get; private set; }

        [JsonProperty(PropertyName = "totalRelayBytesStreamed")]
        public long TotalRelayBytesStreamed { get; private set; }

        [JsonProperty(PropertyName = "relayBytesLeftToStream")]
        public long RelayBytesLeftToStream { get; private set; }

        [JsonProperty(PropertyName = "relayBytesOverage")]
        public long RelayBytesOverage { get; private set; }

        [JsonProperty(PropertyName = "relayOverageBytesLeftToStream")]
        public long RelayOverageBytesLeftToStream { get; private set; }

        [JsonProperty(PropertyName = "streamProfile")]
        public string StreamProfile { get; private set; }

        [JsonProperty(PropertyName = "reportInterval")]
        public int ReportInterval { get; private set; }

        /// <summary>
        /// Error holds the text of the field "error" and is passed on as is; nothing in RmrService
        /// checks it, so a filled Error still yields a normal RmrResponse rather than an exception.
        /// </summary>
        [JsonProperty(PropertyName = "error")]
        public string Error { get; private set; }

        [JsonProperty(PropertyName = "subscription")]
        public string Subscription { get; private set; }

        [JsonProperty(PropertyName = "allowRelayTraffic")]
        public bool AllowRelayTraffic { get; private set; }

        [JsonProperty(PropertyName = "allowRelayOverage")]
        public bool AllowRelayOverage { get; private set; }

        /// <summary>
        /// The JSON key is "subscriptionUrl" though the property is SubscriptionText and
        /// RmrResponse calls it SubscriptionAddress, so renaming either property does not change
        /// which key is read.
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionUrl")]
        public string SubscriptionText { get; private set; }
    }
}
