/*
 * Settings for one recording mode as XML attributes, with the recording profile as a nested
 * element.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    /// <summary>
    ///     Settings related to the recorders in the system.
    /// </summary>
    [Serializable]
    public class AivRecorder
    {
        [XmlAttribute("enabled")] public bool Enabled { get; set; }

        [XmlAttribute("anyScheduleEnabled")] public bool AnyScheduleEnabled { get; set; }

        /// <summary>
        /// Int attributes that are absent in the XML read back as 0.
        /// </summary>
        [XmlAttribute("triggerPeriod")] public int TriggerPeriod { get; set; }

        [XmlAttribute("preBuffer")] public int PreBuffer { get; set; }

        [XmlAttribute("postBuffer")] public int PostBuffer { get; set; }

        public AivRecordingProfile Profile { get; set; }
    }
}
