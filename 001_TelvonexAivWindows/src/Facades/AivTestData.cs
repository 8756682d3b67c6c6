/*
 * Payload of a request. It gathers devices, storage, excluded devices and test configurations,
 * plus descriptive system values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivTestData
    {
        /// <summary>
        /// Concrete lists, as the XmlSerializer needs.
        /// </summary>
        [XmlElement("DeviceSettings")] public List<AivDeviceSettings> DeviceSettings { get; set; }

        [XmlElement("StorageSettings")] public List<AivStorageSettings> StorageSettings { get; set; }

        [XmlElement("ExcludedDevices")] public List<AivExcludedDevice> ExcludedDevices { get; set; }

        [XmlElement("TestConfiguration")] public List<AivTestConfiguration> TestConfiguration { get; set; }

        /// <summary>
        /// Each string here is written as its own child element, and a null value omits that
        /// element.
        /// </summary>
        [XmlElement("InterfaceName")] public string InterfaceName { get; set; }

        [XmlElement("SystemName")] public string SystemName { get; set; }

        [XmlElement("SystemId")] public string SystemId { get; set; }

        [XmlElement("MainApplicationVersion")] public string MainApplicationVersion { get; set; }

        [XmlElement("Customer")] public string Customer { get; set; }

        [XmlElement("SystemOs")] public string SystemOs { get; set; }

        /// <summary>
        /// Note the element name "SystemCpU", which differs in case from the property; stored XML
        /// must use that exact spelling.
        /// </summary>
        [XmlElement("SystemCpU")] public string SystemCpu { get; set; }

        [XmlElement("SystemRam")] public string SystemRam { get; set; }

        [XmlElement("SystemDrives")] public string SystemDrives { get; set; }
    }
}
