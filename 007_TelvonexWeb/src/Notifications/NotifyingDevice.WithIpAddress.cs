using JetBrains.Annotations;

namespace Telvonex.Web.Notifications
{
    /// <summary>
    /// Represents an TELVONEX IP device that supports notifications.
    /// </summary>
    [PublicAPI]
    public class NotifyingDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingDevice"/> class.
        /// </summary>
        /// <param name="ipAddress">The IP address of the device.</param>
        /// <param name="serial">The serial number of the device.</param>
        /// <param name="secret">The secret used in Notifications Service as a key to authenticate.</param>
        /// <param name="nsKey">The NS key of the device, used for creating device signature.</param>
        /// <param name="nsKeyHash">The hash of the NS key, used when signing JWT to authenticate with Notifications Service.</param>
        public NotifyingDevice(string ipAddress, string serial, string secret, string nsKey, string nsKeyHash)
        {
            // No argument is checked, so any of these values may be null.
            IpAddress = ipAddress;
            Serial = serial;
            Secret = secret;
            NSKey = nsKey;
            // The device signature uses this hash, read as hex, as its HMAC key; NSKey itself is
            // not used in signing.
            NSKeyHash = nsKeyHash;
        }

        /// <summary>
        /// Gets the IP address of the device.
        /// </summary>
        public string IpAddress { get; }

        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        public string Serial { get; }

        /// <summary>
        /// Gets the secret used in Notifications Service as a key to authenticate.
        /// </summary>
        public string Secret { get; }

        /// <summary>
        /// Gets the NS key of the device, used for creating device signature.
        /// </summary>
        public string NSKey { get; }

        /// <summary>
        /// The hash of the NS key, used when signing JWT to authenticate with Notifications Service.
        /// </summary>
        public string NSKeyHash { get; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Only the serial and IP address appear in logs; the secret and keys do not.
            return $"{Serial} ({IpAddress})";
        }
    }
}
