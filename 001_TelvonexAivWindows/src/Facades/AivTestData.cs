using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivTestData
    {
        /// <summary>
        /// The same IReadOnlyList concern applies; the other lists use IList.
        /// </summary>
        [XmlElement("DeviceSettings")] public IReadOnlyList<AivDeviceSettings> DeviceSettings { get; set; }

        [XmlElement("StorageSettings")] public IList<AivStorageSettings> StorageSettings { get; set; }

        [XmlElement("ExcludedDevices")] public IList<AivExcludedDevice> ExcludedDevices { get; set; }

        [XmlElement("TestConfiguration")] public IList<AivTestConfiguration> TestConfiguration { get; set; }

        [XmlElement("InterfaceName")] public string InterfaceName { get; set; }

        [XmlElement("SystemName")] public string SystemName { get; set; }

        [XmlElement("SystemId")] public string SystemId { get; set; }

        [XmlElement("MainApplicationVersion")] public string MainApplicationVersion { get; set; }

        [XmlElement("Customer")] public string Customer { get; set; }

        [XmlElement("SystemOs")] public string SystemOs { get; set; }

        /// <summary>
        /// The element name is spelled SystemCpU and must keep that spelling to match existing XML.
        /// </summary>
        [XmlElement("SystemCpU")] public string SystemCpu { get; set; }

        [XmlElement("SystemRam")] public string SystemRam { get; set; }

        [XmlElement("SystemDrives")] public string SystemDrives { get; set; }
    }
}
