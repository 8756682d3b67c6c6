/*
 * Holds the element and attribute names used when reading recording XML, each built once as a
 * static XName from a lowercase string, so parsing code can compare against shared instances
 * instead of literals. The strings convert implicitly into names with no XML namespace, so they
 * match only names that sit outside any namespace.
 */
using System.Xml.Linq;

namespace IxtaLin.Recordings.Private
{
    internal static class RecordingXmlNames
    {
        internal static readonly XName Recording = "recording";
        internal static readonly XName RecordingId = "recordingid";
        internal static readonly XName DiskId = "diskid";
        internal static readonly XName StartTime = "starttime";
        internal static readonly XName StartTimeLocal = "starttimelocal";
        internal static readonly XName StopTime = "stoptime";
        internal static readonly XName StopTimeLocal = "stoptimelocal";
        internal static readonly XName RecordingType = "recordingtype";
        internal static readonly XName RecordingStatus = "recordingstatus";
        internal static readonly XName Locked = "locked";
        internal static readonly XName Video = "video";
        internal static readonly XName Audio = "audio";
        internal static readonly XName EventId = "eventid";
        internal static readonly XName EventTrigger = "eventtrigger";
        internal static readonly XName MimeType = "mimetype";

        // These attributes are not returned by the BRANENOR API even though it says so in the docs.
        internal static readonly XName VideoWidth = "width";
        internal static readonly XName VideoHeight = "height";
        internal static readonly XName VideoFrameRate = "framerate";
        internal static readonly XName VideoResolution = "resolution";
        internal static readonly XName AudioBitRate = "bitrate";
        internal static readonly XName AudioSampleRate = "samplerate";

        /// <summary>
        /// Source is listed apart from the video and audio names above and is not covered by the
        /// comment on them.
        /// </summary>
        internal static readonly XName Source = "source";
    }
}
