/*
 * Describes one device as nested XML. The network, identity and firmware values are attributes,
 * the camera list and credentials are child elements, and the camera list is written inside a
 * "CameraSettings" wrapper element because it has no XmlElement attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using IxtaLin;

namespace Telvonex.Aiv.Windows.Facades
{
    /// <summary>
    ///     Settings related to the devices (cameras) in the system.
    /// </summary>
    [Serializable]
    public class AivDeviceSettings
    {
        /// <summary>
        ///     All cameras in the AIV configuration.
        /// </summary>
        public List<AivCameraSettings> CameraSettings { get; set; }

        /// <summary>
        /// Written as a nested "Credentials" element; a null value leaves the element out.
        /// </summary>
        public AivCredentials Credentials { get; set; }

        /// <summary>
        /// An absent port attribute reads back as 0.
        /// </summary>
        [XmlAttribute("port")] public int Port { get; set; }

        /// <summary>
        /// Written as the enum member name; text that matches no member makes deserialization
        /// throw.
        /// </summary>
        [XmlAttribute("securityMode")] public BranenorSecurityMode SecurityMode { get; set; }

        [XmlAttribute("firmware")] public string Firmware { get; set; }

        [XmlAttribute("model")] public string Model { get; set; }

        [XmlAttribute("hostname")] public string Hostname { get; set; }

        [XmlAttribute("ipAddress")] public string IpAddress { get; set; }

        [XmlAttribute("subnetMask")] public string SubnetMask { get; set; }

        [XmlAttribute("defaultRouter")] public string DefaultRouter { get; set; }

        [XmlAttribute("dnsServer")] public string DnsServer { get; set; }

        [XmlAttribute("ntpServer")] public string NtpServer { get; set; }

        [XmlAttribute("dhcpServer")] public string DhcpServer { get; set; }

        [XmlAttribute("serialNumber")] public string SerialNumber { get; set; }
    }
}
