using JetBrains.Annotations;

using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.Web.Notifications
{
    /// <summary>
    /// Represents a notifying server.
    /// </summary>
    [PublicAPI]
    public class NotifyingServer
    {
        private const int ServerIdLength = 12;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingServer"/> class.
        /// </summary>
        /// <param name="serverId">The identifier of the notifying server started on the device.</param>
        /// <param name="secret">The secret used in Notifications Service as a key to authenticate.</param>
        /// <param name="serverKey">The signature of the server, created from the notifying server.</param>
        public NotifyingServer(string serverId, string secret, string serverKey)
        {
            RequiresNotNullOrWhiteSpace(serverId);
            RequiresNotNullOrWhiteSpace(secret);
            RequiresNotNullOrWhiteSpace(serverKey);
            // A server id of any length other than 12 characters is rejected here, so a
            // whitespace-only or 11-character id fails before any property is set.
            Requires(serverId.Length == ServerIdLength);

            // All three values are stored as given and never change afterwards; they are later
            // sent as the sender id, secret and device signature when the server registers.
            ServerId = serverId;
            Secret = secret;
            ServerKey = serverKey;
        }

        /// <summary>
        /// Gets the identifier of the notifying server started on the device.
        /// </summary>
        public string ServerId { get; }

        /// <summary>
        /// Gets the secret used in Notifications Service as a key to authenticate.
        /// </summary>
        /// <remarks>
        /// The secret is the same as the one in NotifyingDevice.
        /// </remarks>
        public string Secret { get; }

        /// <summary>
        /// Gets the signature of the server, created from the server id and Notifying Device's nsKey.
        /// </summary>
        public string ServerKey { get; }
    }
}
