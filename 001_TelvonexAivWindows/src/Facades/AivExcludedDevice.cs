/*
 * One device left out of the test, with its identity and exclusionInfo text, all held as XML
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivExcludedDevice
    {
        [XmlAttribute("ipAddress")] public string IpAddress { get; set; }

        [XmlAttribute("serialNumber")] public string SerialNumber { get; set; }

        [XmlAttribute("firmware")] public string Firmware { get; set; }

        [XmlAttribute("model")] public string Model { get; set; }

        [XmlAttribute("name")] public string Name { get; set; }

        [XmlAttribute("exclusionInfo")] public string ExclusionInfo { get; set; }
    }
}
