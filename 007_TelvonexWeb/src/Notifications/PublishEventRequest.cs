using System;

using JetBrains.Annotations;

using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.Web.Notifications
{
    /// <summary>
    /// Contains information about a client event that should be sent to the backend side.
    /// </summary>
    [PublicAPI]
    public class PublishEventRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PublishEventRequest"/> class.
        /// </summary>
        /// <param name="eventType">The name of the event to be sent.</param>
        /// <param name="senderId">The identifier of a publisher of the event.</param>
        /// <param name="payload">The content to be sent with the event.</param>
        /// <param name="secret">The secret key of the publisher of the event.</param>
        /// <param name="timestamp">The time of when the event was fired.</param>
        public PublishEventRequest(string eventType, string senderId, object payload, string secret, DateTime timestamp)
        {
            // Only null is rejected here: empty strings pass, and the default DateTime is accepted
            // as a timestamp.
            RequiresNotNull(eventType);
            RequiresNotNull(senderId);
            RequiresNotNull(payload);
            RequiresNotNull(secret);

            EventType = eventType;
            SenderId = senderId;
            // The payload is held as an object and is serialized as it is when the event is
            // published.
            Payload = payload;
            Secret = secret;
            // The timestamp keeps its Kind; it is later formatted as "yyyy-MM-dd HH:mm:ss.fffffff"
            // with no zone, so local and UTC times are sent the same way.
            Timestamp = timestamp;
        }

        /// <summary>
        /// Gets the name of the event to send.
        /// </summary>
        public string EventType { get; }

        /// <summary>
        /// Gets the identifier of a publisher of the event.
        /// </summary>
        public string SenderId { get; }

        /// <summary>
        /// Gets the event's payload.
        /// </summary>
        public object Payload { get; }

        /// <summary>
        /// Gets the client's secret that was used for start publishing.
        /// </summary>
        /// <remarks>
        /// Should contain device secret or notifying server secret.
        /// </remarks>
        public string Secret { get; }

        /// <summary>
        /// Gets the time of when the event was fired.
        /// </summary>
        public DateTime Timestamp { get; }
    }
}
