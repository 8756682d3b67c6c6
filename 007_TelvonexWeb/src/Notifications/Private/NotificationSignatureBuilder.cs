/*
 * Signs a device's event registration. The string "SenderId=serial&Secret=secret&EventType=name"
 * is hashed with HMAC-SHA1, using a key decoded from the device's NSKeyHash, and the result is
 * returned as Base64.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using JetBrains.Annotations;

using static Telvonex.Core.Logging.Log;

namespace Telvonex.Web.Notifications.Private
{
    [UsedImplicitly]
    internal static class NotificationSignatureBuilder
    {
        public static string CreateDeviceSignature(NotifyingDevice notifyingDevice, string eventName)
        {
            Info($"Creating signature for: {notifyingDevice}");

            string dataToSign = string.Format(
                CultureInfo.InvariantCulture,
                "SenderId={0}&Secret={1}&EventType={2}",
                notifyingDevice.Serial,
                notifyingDevice.Secret,
                eventName);

            Info($"Signing event {eventName} for: {notifyingDevice.Serial}");

            return ComputeHash(notifyingDevice.NSKeyHash, dataToSign);
        }

        private static string ComputeHash(string key, string data)
        {
            // Reads the key as pairs of hex digits, so "0A1B" becomes the bytes 0x0A and 0x1B. An
            // odd-length key throws on the last Substring, and a non-hex pair throws
            // FormatException.
            byte[] byteKeyConverted = Enumerable
                .Range(0, key.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(key.Substring(x, 2), 16))
                .ToArray();

            using (var hmac = new HMACSHA1(byteKeyConverted))
            {
                byte[] dataBytes = Encoding.UTF8.GetBytes(data);
                // Hashes the UTF-8 bytes of the data, which gives a 20-byte digest and a
                // 28-character Base64 string.
                return Convert.ToBase64String(hmac.ComputeHash(dataBytes));
            }
        }
    }
}
