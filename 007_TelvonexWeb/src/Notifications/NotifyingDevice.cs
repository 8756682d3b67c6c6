using System.Globalization;

using Telvonex.Core.Contracts;

namespace Telvonex.Web.Notifications
{
    /// <summary>
    /// Once constructed, all three values are non-blank and never change.
    /// </summary>
    public class NotifyingDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingDevice"/>
        /// </summary>
        /// <param name="serial">The serial number of the device hosting the application</param>
        /// <param name="secret">The application-specific secret of the device</param>
        /// <param name="nsKeyHash">The key hash of the device hosting the application.</param>
        public NotifyingDevice(string serial, string secret, string nsKeyHash)
        {
            // Each value must be non-null and not whitespace-only, or no instance is created.
            Parameter.RequiresNotNullOrWhiteSpace(serial);
            Parameter.RequiresNotNullOrWhiteSpace(secret);
            Parameter.RequiresNotNullOrWhiteSpace(nsKeyHash);

            Serial = serial;
            Secret = secret;
            NSKeyHash = nsKeyHash;
        }

        /// <summary>
        /// Gets the serial number of the device hosting the application
        /// </summary>
        public string Serial { get; }

        /// <summary>
        /// Gets the application-specific secret of the device
        /// </summary>
        public string Secret { get; }

        /// <summary>
        /// Gets the key hash of the device hosting the application.
        /// </summary>
        public string NSKeyHash { get; }

        public override string ToString()
        {
            // Example output: "Device: S1, Secret: ***, nsKeyHash: ***". Only the serial is included
            // as it is.
            return string.Format(CultureInfo.InvariantCulture,
                "Device: {0}, Secret: {1}, nsKeyHash: {2}",
                Serial,
                "***",
                "***");
        }
    }
}
