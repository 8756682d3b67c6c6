/*
 * Turns a legacy firmware catalogue in XML into Product objects, each holding the firmware entries
 * found beneath it. Parse runs a fixed pipeline: it parses the text, keeps boxtype elements named
 * CameraServer, collects every boxmodel beneath them, and then builds a product from each
 * boxmodel's software elements. Bad XML, no camera servers or no box models always throw a
 * protocol exception. The constructor flag decides whether a nameless product or an unusable
 * firmware entry throws or is only logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core;
using Telvonex.Core.Logging;

namespace Telvonex.Web.FirmwareLegacy.Private
{
    [Obsolete("Use the new Firmware API instead")]
    internal class FirmwareInfoParser : IFirmwareInfoParser
    {
        private const string BoxType = "boxtype";
        private const string Name = "name";
        private const string CameraServer = "CameraServer";
        private const string BoxModel = "boxmodel";
        private const string Software = "software";
        private const string Revision = "revision";
        private const string FileUrl = "fileurl";
        /// <summary>
        /// When false, invalid products and firmware entries are logged and dropped. When true, the
        /// first one ends parsing with an exception.
        /// </summary>
        private readonly bool throwExceptionOnInvalidFirmware;

        public FirmwareInfoParser()
            : this(false)
        {
        }

        public FirmwareInfoParser(bool throwExceptionOnInvalidFirmware)
        {
            this.throwExceptionOnInvalidFirmware = throwExceptionOnInvalidFirmware;
        }

        /// <summary>
        /// Products come out in document order. A product with no valid software still appears,
        /// with an empty firmware list.
        /// </summary>
        public IEnumerable<Product> Parse(string firmwareInfoXml)
        {
            var result = new List<Product>();
            var products = GetProducts(GetCameraServers(GetXml(firmwareInfoXml)));
            foreach (var product in products)
            {
                // This query is lazy and runs only in ToList when the product has a name. Firmware
                // entries under a nameless product are therefore never checked and cannot throw.
                var firmwares = product.Descendants(Software).Select(CreateFirmware).Where(firmwareInfo => firmwareInfo != null);
                var productName = GetProductName(product);
                if (!string.IsNullOrWhiteSpace(productName))
                {
                    result.Add(new Product(productName, firmwares.ToList()));
                }
                else
                {
                    Log.Info("Not adding product: Product name was null or empty. Element: " + product);
                    if (throwExceptionOnInvalidFirmware)
                    {
                        throw new TelvonexWebProtocolException("Product name is null or empty. " + product);
                    }
                }
            }

            return result;
        }

        private static IEnumerable<XElement> GetProducts(IEnumerable<XElement> cameraServers)
        {
            // Descendants searches at any depth below each camera server, so nested boxmodel
            // elements also count as products.
            var products = cameraServers.Descendants(BoxModel);
            if (!products.Any())
            {
                throw new TelvonexWebProtocolException("Parse error: No boxmodel in xml doc. " + cameraServers);
            }

            return products;
        }

        private static IEnumerable<XElement> GetCameraServers(XDocument xmlDoc)
        {
            // Matching is exact and case-sensitive, so a boxtype named cameraserver is not taken.
            var cameraServers = xmlDoc.Descendants(BoxType).Where(element => element.Attribute(Name).Value == CameraServer);
            if (!cameraServers.Any())
            {
                throw new TelvonexWebProtocolException("Parse error: No cameraservers in xml doc. " + xmlDoc);
            }

            return cameraServers;
        }

        private static XDocument GetXml(string firmwareInfoXml)
        {
            try
            {
                return XDocument.Parse(firmwareInfoXml);
            }
            catch (XmlException e)
            {
                throw new TelvonexWebProtocolException("Could not parse firmware xml: " + firmwareInfoXml, e);
            }
        }

        private static string GetProductName(XElement product)
        {
            return product.Attribute(Name)?.Value;
        }

        private FirmwareInfo CreateFirmware(XElement element)
        {
            Version version;
            var versionString = GetAttributeValue(element, Revision);
            var firmwarePath = GetFirmwarePath(element);
            if (!string.IsNullOrWhiteSpace(firmwarePath) && Version.TryParse(versionString, out version))
            {
                // The original revision text is stored rather than the parsed Version, so 2.01
                // keeps its leading zero.
                return new FirmwareInfo(versionString, firmwarePath);
            }

            Log.Info("Could not parse version or path for firmware: " + element);
            if (throwExceptionOnInvalidFirmware)
            {
                throw new TelvonexWebProtocolException("Could not parse version or path for firmware: " + element);
            }

            // Parse filters out null entries, so a skipped firmware simply does not appear in its
            // product.
            return null;
        }

        private static string GetFirmwarePath(XElement element)
        {
            return GetAttributeValue(element, FileUrl);
        }

        private static string GetAttributeValue(XElement element, string attributeName)
        {
            return element.Attribute(attributeName)?.Value;
        }
    }
}
