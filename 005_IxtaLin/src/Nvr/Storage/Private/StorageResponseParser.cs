/*
 * Turns NVR replies from storage device and network share requests into results. Replies that
 * carry only a general result code are decoded through ParseGeneralResponse. Device and share
 * lists are built by reading repeated Device or Share elements. A share creation reply yields the
 * share's path and credentials. Most methods reject null and whitespace-only input before parsing.
 */
namespace IxtaLin.Nvr.Storage.Private
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaLin.Common.Xml;
    using static Telvonex.Core.Contracts.Parameter;

    internal static class StorageResponseParser
    {
        public static NvrDeviceResult ParseGeneralDeviceResponse(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var generalResult = ResponseParser.ParseGeneralResponse(response);

            // Only 0 counts as success. Codes 30, 40 and 50 come back as results the caller must
            // handle rather than as exceptions. Codes 20, 60, 70 and any unlisted code throw, the
            // last with the whole reply text in its message; for example, code 70 gives "NVR
            // returned error code: 70".
            switch (generalResult)
            {
                case 0:
                    return NvrDeviceResult.Success;
                case 20:
                    throw new InvalidCredentialsException(null);
                case 30:
                    return NvrDeviceResult.MaximumNumberOfDevices;
                case 40:
                    return NvrDeviceResult.InvalidMac;
                case 50:
                    return NvrDeviceResult.ServicesConnected;
                case 60:
                case 70:
                    throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "NVR returned error code: {0}", generalResult));
                default:
                    throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "Unknown error in response when contacting NVR: {0}", response));
            }
        }

        public static IEnumerable<NvrStorageDevice> ParseListDeviceResponse(string response)
        {
            // Each Device element becomes one NvrStorageDevice from its Mac and Description
            // values. The address is taken through TryGetStorageAddress, so a device without an
            // Address element still parses.
            return ResponseParser.GetElementValues(
                ResponseParser.GetDocumentRoot(response),
                "Device",
                element =>
                    new NvrStorageDevice(
                        ResponseParser.GetElementValueAsString(element, "Mac"),
                        TryGetStorageAddress(element),
                        ResponseParser.GetElementValueAsString(element, "Description")));
        }

        public static NvrNetworkShare ParseAddShareResponse(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var xmlResponse = ResponseParser.GetDocumentRoot(response);

            // Success is judged by the CreateNetworkShareSuccess node alone; the share path, user
            // name and password are read from the root only after that node is found.
            if (!ResponseParser.IsNodePresent(xmlResponse, "CreateNetworkShareSuccess"))
            {
                var errorMessage = ResponseParser.TryParseErrorResponse(xmlResponse);
                throw new BranenorException("Failed to create share: " + errorMessage);
            }

            var sharePath = ResponseParser.GetElementValueAsString(xmlResponse, "SharePath");
            var username = ResponseParser.GetElementValueAsString(xmlResponse, "UserName");
            var password = ResponseParser.GetElementValueAsString(xmlResponse, "Password");
            return new NvrNetworkShare(sharePath, username, password);
        }

        public static bool ParseGeneralShareResponse(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var generalResult = ResponseParser.ParseGeneralResponse(response);
            // Any nonzero code returns false instead of throwing, so callers tell failure apart by
            // the return value.
            return generalResult == 0;
        }

        public static IReadOnlyList<NvrListedNetworkShare> ParseListNetworkSharesResponse(string response)
        {
            RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var xmlResponse = ResponseParser.GetDocumentRoot(response);

            var results = new List<NvrListedNetworkShare>();
            
            // List network share returns this as a connection success but does not have the addition element on failure.
            var result = ResponseParser.GetElementValueAsString(xmlResponse, "ListNetworkSharesSuccess");

            // Descendants finds Share elements at any depth under the root, and a reply with none
            // yields an empty list.
            var elements = xmlResponse.Descendants("Share");
            foreach (var element in elements)
            {
                var sharePath = ResponseParser.GetElementValueAsString(element, "SharePath");
                var mac = ResponseParser.GetElementValueAsString(element, "Mac");
                var username = ResponseParser.GetElementValueAsString(element, "UserName");
                var description = ResponseParser.GetElementValueAsString(element, "Description");
                // Quota and UsedSize accept any number style in the invariant culture, so "1,024"
                // reads as 1024; text that does not parse as a uint, such as "abc" or "-5",
                // becomes 0.
                if (!uint.TryParse(ResponseParser.GetElementValueAsString(element, "Quota"), NumberStyles.Any, CultureInfo.InvariantCulture, out var quota))
                {
                    quota = 0;
                }

                if (!uint.TryParse(ResponseParser.GetElementValueAsString(element, "UsedSize"), NumberStyles.Any, CultureInfo.InvariantCulture, out var usedSize))
                {
                    usedSize = 0;
                }

                var networkShare = new NvrListedNetworkShare(sharePath, mac, username, description, quota, usedSize);
                results.Add(networkShare);
            }

            return results;
        }

        /// <summary>
        /// Returns the Address value when that element exists and an empty string otherwise, so
        /// devices without an address can still be listed.
        /// </summary>
        private static string TryGetStorageAddress(XElement element)
        {
            if (ResponseParser.IsNodePresent(element, "Address"))
            {
                return ResponseParser.GetElementValueAsString(element, "Address");
            }

            return string.Empty;
        }
    }
}
