/*
 * Turns the XML reply of the discover CGI into NvrDiscoveredDevice objects, one per Device element
 * found under the root, and checks each entry before building it.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Common.Xml;
using System;
using System.Collections.Generic;
using static System.FormattableString;

namespace IxtaLin.Nvr.Discovery.Private
{
    internal class DiscoveryResponseParser
    {
        public static IReadOnlyCollection<NvrDiscoveredDevice> ParseDiscoveryResponse(string response)
        {
            var root = ResponseParser.GetDocumentRoot(response);
            var result = new List<NvrDiscoveredDevice>();
            root.GetElementValueAsString("DiscoverSuccess");
            // A reply with no Device elements yields an empty list rather than an error.
            foreach (var element in root.Descendants("Device"))
            {
                var name = element.GetElementValueAsString("Name");
                var type = element.GetElementValueAsString("Type");
                var address = element.GetElementValueAsString("Ip");
                var interfaceType = element.GetElementValueAsString("Interface");
                // The MAC is normalised by dropping colons and upper-casing, so
                // "aa:bb:cc:01:02:03" becomes "AABBCC010203".
                var macAddress = element.GetElementValueAsString("Mac").Replace(":", string.Empty, StringComparison.OrdinalIgnoreCase).ToUpperInvariant();

                // These checks mirror the constructor's guards, where the name may be empty but
                // not null, so a bad entry raises a protocol exception carrying the whole response
                // instead of an argument exception; one bad entry discards the whole list.
                if(name == null ||
                   string.IsNullOrWhiteSpace(type) ||
                   string.IsNullOrWhiteSpace(address) ||
                   string.IsNullOrWhiteSpace(interfaceType) ||
                   string.IsNullOrWhiteSpace(macAddress))
                {
                    throw new BranenorProtocolException(Invariant($"One or more values in the response are empty.\n{response}"));
                }

                result.Add(new NvrDiscoveredDevice(name, type, address, interfaceType, macAddress));
            }

            return result;
        }
    }
}
