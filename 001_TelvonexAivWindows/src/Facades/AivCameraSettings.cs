using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    /// <summary>
    ///     Settings related to the devices (cameras) in the system.
    /// </summary>
    [Serializable]
    public class AivCameraSettings
    {
        /// <summary>
        /// Written as an XML attribute; a null value leaves the attribute out of the XML entirely.
        /// </summary>
        [XmlAttribute("cameraName")] public string CameraName { get; set; }

        public AivRecordingSettings RecordingSettings { get; set; }

        /// <summary>
        /// The port is kept as a string, so it is not checked as a number at this level.
        /// </summary>
        [XmlAttribute("videoSourcesPort")] public string VideoSourcesPort { get; set; }
    }
}
