using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    /// <summary>
    ///     Settings related to the recorders in the system.
    /// </summary>
    [Serializable]
    public class AivRecordingSettings
    {
        /// <summary>
        /// Expected to match the Id of an entry in AivTestData.StorageSettings, though no link is
        /// enforced here.
        /// </summary>
        [XmlAttribute("storageId")] public string StorageId { get; set; }

        /// <summary>
        /// A missing attribute deserializes as zero days.
        /// </summary>
        [XmlAttribute("saveRecordingDays")] public int SaveRecordingDays { get; set; }

        [XmlAttribute("recordingAudioEnabled")] public bool RecordingAudioEnabled { get; set; }

        [XmlAttribute("failoverEnabled")] public bool FailoverEnabled { get; set; }

        [XmlAttribute("usedByRule")] public bool UsedByRule { get; set; }

        /// <summary>
        ///     Aggregation of settings for continuous, motion and manual recording
        /// </summary>
        public AivRecorder Continuous { get; set; }

        /// <summary>
        /// Any of the three recorders may be absent and then stays null after deserialization.
        /// </summary>
        public AivRecorder Motion { get; set; }

        public AivRecorder Manual { get; set; }
    }
}
