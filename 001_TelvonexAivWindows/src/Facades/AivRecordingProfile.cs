/*
 * Per-profile stream and audio settings, with every value held as an attribute of a single XML
 * element.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivRecordingProfile
    {
        [XmlAttribute("id")] public string Id { get; set; }

        [XmlAttribute("liveViewAudio")] public bool LiveViewAudio { get; set; }

        [XmlAttribute("recordAudio")] public bool RecordAudio { get; set; }

        /// <summary>
        /// An absent or empty fps attribute is not defaulted to any frame rate; a missing one reads
        /// back as 0.
        /// </summary>
        [XmlAttribute("fps")] public int Fps { get; set; }

        [XmlAttribute("videoCodec")] public string VideoCodec { get; set; }

        [XmlAttribute("resolution")] public string Resolution { get; set; }

        [XmlAttribute("compression")] public int Compression { get; set; }

        /// <summary>
        /// Serialized by enum member name, so a renamed member no longer matches stored XML.
        /// </summary>
        [XmlAttribute("recordingQuality")] public AivRecordingQuality RecordingQuality { get; set; }
    }
}
