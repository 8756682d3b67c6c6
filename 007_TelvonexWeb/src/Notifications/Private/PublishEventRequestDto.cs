/*
 * Wire form of a published event. Newtonsoft writes camelCase keys, and NotificationsService
 * passes the timestamp already formatted as a string. Every argument must be non-null.
 */
using JetBrains.Annotations;

using Newtonsoft.Json;

using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.Web.Notifications.Private
{
    [UsedImplicitly]
    internal class PublishEventRequestDto
    {
        public PublishEventRequestDto(string eventType, string senderId, object payload, string secret, string timestamp)
        {
            RequiresNotNull(eventType);
            RequiresNotNull(senderId);
            RequiresNotNull(payload);
            RequiresNotNull(secret);
            RequiresNotNull(timestamp);

            EventType = eventType;
            SenderId = senderId;
            Payload = payload;
            Secret = secret;
            Timestamp = timestamp;
        }

        [JsonProperty("eventType")]
        public string EventType { get; }

        [JsonProperty("senderId")]
        public string SenderId { get; }

        /// <summary>
        /// Serialized by its runtime type, so whatever object graph the caller supplies becomes the
        /// JSON payload.
        /// </summary>
        [JsonProperty("payload")]
        public object Payload { get; }

        [JsonProperty("secret")]
        public string Secret { get; }

        /// <summary>
        /// Holds the TimestampFormat text, not a DateTime.
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; }
    }
}
