/*
 * XML request payload that XmlSerializer writes as a "Request" element. It carries the interface
 * version, the schema location and the test data, and Clone gives an independent copy so that
 * callers can change one configuration without touching another.
 */
using System;
using System.Text.Json;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    [XmlRoot(ElementName = "Request", Namespace = "http://www.telvonex.com/aiv")]
    public class AivConfig
    {
        /// <summary>
        /// Presets the version and schema location so that a freshly built request carries them
        /// without the caller setting anything.
        /// </summary>
        public AivConfig()
        {
            InterfaceVersion = "2.0";
            XsiSchemaLocation = "http://www.telvonex.com/aiv ../../Aiv/Resources/Aiv.xsd";
        }

        [XmlAttribute("interfaceVersion")]
        public string InterfaceVersion
        {
            get;
            set;
        }


        [XmlAttribute("schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string XsiSchemaLocation
        {
            get;
            set;
        }


        public AivTestData TestData { get; set; }

        /// <summary>
        /// Deep copy made by a System.Text.Json round trip, which ignores the Xml attributes and
        /// keys on property names; all nested objects come back as new instances.
        /// </summary>
        public AivConfig Clone()
        {
            var options = new JsonSerializerOptions { WriteIndented = false };
            return JsonSerializer.Deserialize<AivConfig>(JsonSerializer.Serialize(this, options), options);
        }
    }
}
