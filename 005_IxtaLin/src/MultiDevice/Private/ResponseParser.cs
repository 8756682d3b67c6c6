/*
 * Turns the XML returned by the multi-device base properties CGI into DeviceBaseData records, one
 * per DeviceBaseData element. Malformed XML and a missing or empty type or MAC raise
 * BranenorProtocolException, so no partial list is returned.
 */
namespace IxtaLin.MultiDevice.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    internal class ResponseParser : IResponseParser
    {
        public IReadOnlyCollection<DeviceBaseData> GetBaseProperties(string content)
        {
            XElement xml;
            try
            {
                xml = XElement.Parse(content);
            }
            catch (Exception e)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse xml. Content {0}", content), e);
            }

            // Names are qualified with the root's default namespace so lookups still match when
            // the document declares an xmlns; without one the namespace is empty and plain names
            // match.
            var ns = xml.GetDefaultNamespace();
            // Descendants finds the records at any depth, and a document with none yields an empty
            // list.
            var deviceBaseData = xml.Descendants(ns + "DeviceBaseData");
            var list = new List<DeviceBaseData>();
            foreach (var elem in deviceBaseData)
            {
                var elements = elem.Elements().ToList();
                var deviceType = GetElementValue(elements, ns + "DeviceType");
                var deviceMac = GetElementValue(elements, ns + "DeviceMAC");
                // A missing Addresses element throws BranenorException rather than
                // BranenorProtocolException.
                var addresses = GetElementValues(elements, ns + "Addresses");

                var data = new DeviceBaseData(deviceType, deviceMac, addresses);
                list.Add(data);
            }

            return list;
        }

        private static string GetElementValue(List<XElement> elements, XName name)
        {
            var element = elements.FirstOrDefault(e => e.Name == name);
            if (element == null || string.IsNullOrEmpty(element.Value))
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Could not find element value for {0}", name));
            }

            // Removes every CR, CRLF and LF anywhere in the value, not only at the ends, so AB
            // followed by CRLF then CD becomes ABCD; other whitespace is kept.
            return Regex.Replace(element.Value, @"\r\n?|\n", string.Empty);
        }

        private static List<string> GetElementValues(List<XElement> elements, XName name)
        {
            var list = new List<string>();
            var element = elements.FirstOrDefault(e => e.Name == name);
            if (element != null)
            {
                // Takes the text of every descendant, so two Address children a and b give [a, b],
                // and an empty Addresses gives an empty list.
                list.AddRange(element.Descendants().Select(child => child.Value));
            }
            else
            {
                throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "Could not find element value for {0}", name));
            }

            return list;
        }
    }
}
