/*
 * Keeps no state besides two constants, so its methods can be called in any order and from any
 * thread. The two list commands reject blank input, parse the whole document eagerly and return
 * lazy projections over its elements. ValidateCommandResponse only checks one result attribute.
 * The two *Xml methods log malformed XML and return an empty list instead of throwing. Enum
 * mappings upper-case the text first, so device casing does not matter, and they fall back to an
 * Unknown member for unrecognized values.
 */
namespace IxtaLin.Recordings.Private
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Turns device XML replies into recording, event-ID and disk objects. The XAttribute overloads
    /// serve BranenorRecording parsing and raise BranenorProtocolException; the string overloads
    /// serve LocalStorage parsing and raise BranenorException on bad dates.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Compared without regard to case by both ParseYes overloads, so "yes" and "Yes" also
        /// count as true.
        /// </summary>
        private const string YesString = "YES";
        /// <summary>
        /// Serves both as the result value ValidateCommandResponse requires and as the "OK" case
        /// label for disk connection status.
        /// </summary>
        private const string ResultOkString = "OK";

        /// <summary>
        /// Null, empty or whitespace-only text is logged and raised as a BranenorProtocolException
        /// here, before any XML parsing.
        /// </summary>
        public IEnumerable<string> ParseListEventIdsCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                Log.Warn("Failed to list event IDs: {0}", response);
                throw new BranenorProtocolException("Empty response");
            }

            // The helper's own non-blank check cannot fail here, because the guard above has
            // already run.
            return ParseListEventIdsResponse(response);
        }

        public IEnumerable<BranenorRecording> ParseListRecordingsCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                Log.Warn("Failed to list recordings: {0}", response);
                throw new BranenorProtocolException("Empty response");
            }

            return ParseListRecordingsResponse(response);
        }

        /// <summary>
        /// Passes only when the first result attribute on any child of root is exactly "OK". For
        /// example, a root whose first child has result="OK" passes, while result="ok" or a missing
        /// attribute gives null or a mismatch and throws.
        /// </summary>
        public void ValidateCommandResponse(BranenorDevice device, string response)
        {
            try
            {
                XDocument document = XDocument.Parse(response);

                // XPathEvaluate returns object; the "as IEnumerable" cast and the null-conditional
                // calls turn any non-node result or an empty match into null.
                string result = (document.XPathEvaluate("/root/*/@result") as IEnumerable)?.Cast<XAttribute>().FirstOrDefault()?.Value;
                if (result != ResultOkString)
                {
                    // This exception is not an XmlException, so it leaves the method directly
                    // rather than through the catch below.
                    throw new BranenorProtocolException(
                        string.Format(CultureInfo.InvariantCulture, "LocalStorage error for {0}:\n{1}", device, response));
                }
            }
            catch (XmlException xmlException)
            {
                Log.Warn("Failed to parse response: " + xmlException.Message);
                throw new BranenorProtocolException(
                    string.Format(CultureInfo.InvariantCulture, "LocalStorage error for {0}:\n{1}", device, response));
            }
        }

        /// <summary>
        /// Descendants matches recording elements at any depth. Status and Locked go through the
        /// string overloads, so unknown statuses give Unknown without logging.
        /// </summary>
        public IReadOnlyList<LocalStorageRecording> ParseRecordingsXml(string xml)
        {
            List<LocalStorageRecording> recordings = new List<LocalStorageRecording>();

            try
            {
                XDocument document = XDocument.Parse(xml);

                foreach (XElement recording in document.Descendants("recording"))
                {
                    // Missing attributes become null strings and null times. A malformed time
                    // throws BranenorException out of this method, so no list is returned for the
                    // other recordings.
                    LocalStorageRecording recordingObj = new LocalStorageRecording()
                    {
                        BranenorRecordingId = recording.Attribute("recordingid")?.Value,
                        DiskId = recording.Attribute("diskid")?.Value,
                        StartTime = ParseUtcDateTime(recording.Attribute("starttime")?.Value, xml),
                        StartTimeLocal = ParseLocalDateTime(recording.Attribute("starttimelocal")?.Value, xml),
                        StopTime = ParseUtcDateTime(recording.Attribute("stoptime")?.Value, xml),
                        StopTimeLocal = ParseLocalDateTime(recording.Attribute("stoptimelocal")?.Value, xml),
                        RecordingType = recording.Attribute("recordingtype")?.Value,
                        Status = ParseRecordingStatus(recording.Attribute("recordingstatus")?.Value),
                        Locked = ParseYes(recording.Attribute("locked")?.Value)
                    };
                    recordings.Add(recordingObj);
                }
            }
            catch (XmlException xmlException)
            {
                // XDocument.Parse fails before any recording is added, so malformed XML always
                // yields an empty list. Callers cannot tell this apart from a reply with no
                // recordings.
                Log.Warn("Failed to parse list recordings response: " + xmlException.Message);
            }

            return recordings;
        }

        /// <summary>
        /// Each disk has its own try, so a FormatException while building one disk drops only that
        /// disk and keeps the others.
        /// </summary>
        public IReadOnlyList<LocalStorageDisk> ParseDisksXml(string xml)
        {
            List<LocalStorageDisk> disks = new List<LocalStorageDisk>();

            try
            {
                XDocument document = XDocument.Parse(xml);

                foreach (XElement disk in document.Descendants("disk"))
                {
                    try
                    {
                        // TotalSize and FreeSize fall back to 0 when absent, non-numeric or beyond
                        // long range.
                        LocalStorageDisk diskObj = new LocalStorageDisk
                        {
                            Id = disk.Attribute("diskid")?.Value,
                            TotalSize = long.TryParse(disk.Attribute("totalsize")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long totalSize) ? totalSize : 0,
                            FreeSize = long.TryParse(disk.Attribute("freesize")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long freeSize) ? freeSize : 0,
                            Status = ParseLocalDiskConnectionStatus(disk.Attribute("status")?.Value),
                            IsDiskFull = ParseYes(disk.Attribute("full")?.Value),
                            IsLocked = ParseYes(disk.Attribute("locked")?.Value),
                            Group = disk.Attribute("group")?.Value
                        };
                        disks.Add(diskObj);
                    }
                    catch (FormatException formatException)
                    {
                        Log.Warn("Failed to parse disk XML: " + formatException.Message);
                    }
                }
            }
            catch (XmlException xmlException)
            {
                // As with recordings, a parse failure happens before any disk is read, so the list
                // returned is empty.
                Log.Warn("Failed to parse list disks response: " + xmlException.Message);
            }

            return disks;
        }

        /// <summary>
        /// XDocument.Parse runs before the return, so malformed XML is caught here. Element values
        /// are only read later, when the caller enumerates the sequence.
        /// </summary>
        private static IEnumerable<string> ParseListEventIdsResponse(string response)
        {
            response.RequiresNotNullOrWhiteSpace(nameof(response));

            try
            {
                return XDocument.Parse(response)
                    .Descendants(RecordingXmlNames.EventId)
                    .Select(element => element.Value);
            }
            catch (XmlException xmlException)
            {
                // Logs the whole response text along with the exception, which may be large.
                Log.Warn($"Failed to parse list event IDs response: {response}. {xmlException}.");
            }

            // Reached only after the catch above, so a caller gets either a sequence or a
            // BranenorProtocolException, never null.
            throw new BranenorProtocolException("Failed to parse list event IDs response.");
        }

        private static IEnumerable<BranenorRecording> ParseListRecordingsResponse(string response)
        {
            response.RequiresNotNullOrWhiteSpace(nameof(response));

            try
            {
                // Select is lazy, so ParseRecording runs during the caller's enumeration, and a
                // BranenorProtocolException for a bad UTC time surfaces there, outside this try.
                return XDocument.Parse(response)
                    .Descendants(RecordingXmlNames.Recording)
                    .Select(ParseRecording);
            }
            catch (XmlException xmlException)
            {
                Log.Warn($"Failed to parse list recordings response: {response}. {xmlException}.");
            }

            // Reached only when the XML failed to parse; a bad time in one recording surfaces
            // during enumeration instead.
            throw new BranenorProtocolException("Failed to parse list recordings response.");
        }

        /// <summary>
        /// Missing text attributes become empty strings, and missing or blank times become null. A
        /// bad UTC time throws, while a bad local time becomes null. Absent video or audio elements
        /// give null info objects, but a video element without a valid width or height throws.
        /// </summary>
        private static BranenorRecording ParseRecording(XElement recording)
        {
            return new BranenorRecording(
                ParseString(recording.Attribute(RecordingXmlNames.RecordingId)),
                ParseString(recording.Attribute(RecordingXmlNames.DiskId)),
                ParseString(recording.Attribute(RecordingXmlNames.EventId)),
                ParseString(recording.Attribute(RecordingXmlNames.EventTrigger)),
                ParseUtcDateTime(recording.Attribute(RecordingXmlNames.StartTime)),
                ParseUtcDateTime(recording.Attribute(RecordingXmlNames.StopTime)),
                ParseLocalDateTime(recording.Attribute(RecordingXmlNames.StartTimeLocal)),
                ParseLocalDateTime(recording.Attribute(RecordingXmlNames.StopTimeLocal)),
                ParseRecordingType(recording.Attribute(RecordingXmlNames.RecordingType)),
                ParseRecordingStatus(recording.Attribute(RecordingXmlNames.RecordingStatus)),
                ParseYes(recording.Attribute(RecordingXmlNames.Locked)),
                ParseString(recording.Attribute(RecordingXmlNames.Source)),
                ParseVideoInfo(recording.Element(RecordingXmlNames.Video)),
                ParseAudioInfo(recording.Element(RecordingXmlNames.Audio)));
        }

        /// <summary>
        /// Every XAttribute helper goes through this method, so none of them ever sees a null
        /// value.
        /// </summary>
        private static string ParseString(XAttribute attribute)
        {
            return attribute?.Value ?? string.Empty;
        }

        /// <summary>
        /// A missing attribute gives an empty string, so it reads as false.
        /// </summary>
        private static bool ParseYes(XAttribute yesOrNo)
        {
            return string.Equals(ParseString(yesOrNo), YesString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A missing attribute falls to the default branch too, logging an error and returning
        /// Unknown.
        /// </summary>
        private static RecordingType ParseRecordingType(XAttribute recordingType)
        {
            switch (ParseString(recordingType).ToUpperInvariant())
            {
                case "CONTINUOUS":
                    return RecordingType.Continuous;
                case "SCHEDULED":
                    return RecordingType.Scheduled;
                case "TRIGGERED":
                    return RecordingType.Triggered;
                default:
                    Log.Error("Unknown RecordingType: " + recordingType);
                    return RecordingType.Unknown;
            }
        }

        /// <summary>
        /// An explicit "unknown" maps to Unknown without logging; only unrecognized text reaches
        /// the logged default branch.
        /// </summary>
        private static RecordingStatus ParseRecordingStatus(XAttribute status)
        {
            switch (ParseString(status).ToUpperInvariant())
            {
                case "COMPLETED":
                    return RecordingStatus.Completed;
                case "RECORDING":
                    return RecordingStatus.Recording;
                case "INITIATED":
                    return RecordingStatus.Initiated;
                case "UNKNOWN":
                    return RecordingStatus.Unknown;
                default:
                    Log.Error("Unknown RecordingStatus: " + status);
                    return RecordingStatus.Unknown;
            }
        }

        /// <summary>
        /// Parses a date time from a non local time zone.
        /// </summary>
        /// <remarks>Any value that does not include a time zone is treated as if it is in UTC. If the value includes a time zone, the date and time are converted to UTC.</remarks>
        private static DateTime? ParseUtcDateTime(XAttribute text)
        {
            // Whitespace-only text counts as absent here, unlike the string overload, which checks
            // only for null or empty.
            string value = ParseString(text);
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // AssumeUniversal makes a value without an offset count as UTC, and AdjustToUniversal
            // converts a value with one. For example, 12:00:00+02:00 comes back as 10:00 UTC.
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime dateTime))
            {
                return dateTime;
            }

            // Unlike ParseLocalDateTime, an unparseable value throws here rather than returning
            // null, and it aborts the whole recording.
            throw new BranenorProtocolException(value + " is not a valid date time.");
        }

        /// <summary>
        /// Parses a local date time and a utc offset.
        /// </summary>
        private static DateTimeOffset? ParseLocalDateTime(XAttribute text)
        {
            string value = ParseString(text);
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // AssumeLocal gives a value with no offset the machine's local offset. A value that
            // still fails to parse comes back as null without any log.
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTimeOffset dateTimeOffset))
            {
                return dateTimeOffset;
            }

            return null;
        }

        /// <summary>
        /// Width and height are required, because ParseInt throws when they are missing or not
        /// numeric. Frame rate and resolution stay raw strings, empty when absent.
        /// </summary>
        private static RecordingVideoInfo ParseVideoInfo(XElement videoElement)
        {
            if (videoElement == null)
            {
                return null;
            }

            return new RecordingVideoInfo(
                ParseVideoMime(videoElement.Attribute(RecordingXmlNames.MimeType)),
                ParseInt(videoElement.Attribute(RecordingXmlNames.VideoWidth)),
                ParseInt(videoElement.Attribute(RecordingXmlNames.VideoHeight)),
                ParseString(videoElement.Attribute(RecordingXmlNames.VideoFrameRate)),
                ParseString(videoElement.Attribute(RecordingXmlNames.VideoResolution)));
        }

        /// <summary>
        /// Unlike video width and height, the bit rate and sample rate fall back to 0 when absent
        /// or not integers.
        /// </summary>
        private static RecordingAudioInfo ParseAudioInfo(XElement audioElement)
        {
            if (audioElement == null)
            {
                return null;
            }

            return new RecordingAudioInfo(
                ParseAudioMimeType(audioElement.Attribute(RecordingXmlNames.MimeType)),
                TryParseInt(audioElement.Attribute(RecordingXmlNames.AudioBitRate), out int audioBitRate) ? audioBitRate : 0,
                TryParseInt(audioElement.Attribute(RecordingXmlNames.AudioSampleRate), out int audioSampleRate) ? audioSampleRate : 0);
        }

        /// <summary>
        /// With no culture argument, int.TryParse uses the current culture's number format, unlike
        /// the invariant parsing of disk sizes.
        /// </summary>
        private static bool TryParseInt(XAttribute value, out int integer)
        {
            return int.TryParse(ParseString(value), out integer);
        }

        /// <summary>
        /// An empty string from a missing attribute fails TryParse, so absence throws just as
        /// malformed text does.
        /// </summary>
        private static int ParseInt(XAttribute value)
        {
            if (int.TryParse(ParseString(value), out int integer))
            {
                return integer;
            }

            throw new BranenorProtocolException("Failed to parse xml attribute to int: " + value);
        }

        /// <summary>
        /// Text is upper-cased first, so "video/x-h264" matches. Unknown types are logged as
        /// warnings, whereas audio and recording types log errors.
        /// </summary>
        private static VideoMimeType ParseVideoMime(XAttribute attribute)
        {
            switch (ParseString(attribute).ToUpperInvariant())
            {
                case "IMAGE/JPEG":
                    return VideoMimeType.ImageJpeg;
                case "VIDEO/MP4V-ES":
                    return VideoMimeType.VideoMP4;
                case "VIDEO/X-H264":
                    return VideoMimeType.VideoH264;
                case "VIDEO/X-H265":
                    return VideoMimeType.VideoH265;
                case "VIDEO/X-AV1":
                    return VideoMimeType.VideoAv1;
                default:
                    Log.Warn("Unknown video mime type: " + attribute);
                    return VideoMimeType.Unknown;
            }
        }

        /// <summary>
        /// Only audio/mpeg is recognized; any other or missing type logs an error and gives
        /// Unknown.
        /// </summary>
        private static AudioMimeType ParseAudioMimeType(XAttribute attribute)
        {
            switch (ParseString(attribute).ToUpperInvariant())
            {
                case "AUDIO/MPEG":
                    return AudioMimeType.AudioMpeg;
                default:
                    Log.Error("Unknown audio mime type: " + attribute);
                    return AudioMimeType.Unknown;
            }
        }

        /// <summary>
        /// Null switches to the default branch and gives Unknown. Matching is case-insensitive
        /// through upper-casing, so "ok" maps to Ok, and unlike the XAttribute parsers nothing is
        /// logged.
        /// </summary>
        private static LocalDiskConnectionStatus ParseLocalDiskConnectionStatus(string status)
        {
            switch (status?.ToUpperInvariant())
            {
                case ResultOkString:
                    return LocalDiskConnectionStatus.Ok;
                case "CONNECTED":
                    return LocalDiskConnectionStatus.Connected;
                case "DISCONNECTED":
                    return LocalDiskConnectionStatus.Disconnected;
                case "FAILED":
                    return LocalDiskConnectionStatus.Failed;
                default:
                    return LocalDiskConnectionStatus.Unknown;
            }
        }

        /// <summary>
        /// Null gives false, because the comparison of null with "YES" is false.
        /// </summary>
        private static bool ParseYes(string yesOrNo)
        {
            return yesOrNo?.ToUpperInvariant() == YesString;
        }

        /// <summary>
        /// Only null or empty returns null; whitespace-only text reaches ParseDateTime and throws.
        /// Without AssumeUniversal, an offset is converted to UTC, while a value with no offset
        /// keeps its clock time.
        /// </summary>
        private static DateTime? ParseUtcDateTime(string text, string branenorResponse)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            return ParseDateTime(text, branenorResponse, DateTimeStyles.AdjustToUniversal);
        }

        private static DateTime? ParseLocalDateTime(string text, string branenorResponse)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            // The device's wall-clock time is kept unconverted, whatever its offset, e.g.
            // "10:00:00+02:00" parses as 10:00 with Kind Unspecified.
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset dateTimeOffset))
            {
                return dateTimeOffset.DateTime;
            }

            // Fallback when DateTimeOffset rejects the text: everything from the first '+' is
            // dropped, so "10:00:00+suffix" parses as 10:00:00. A '-' offset is not stripped, so
            // it reaches ParseDateTime unchanged and throws if it does not parse.
            int timeZoneIndex = text.IndexOf("+", StringComparison.Ordinal);
            return ParseDateTime(
                timeZoneIndex >= 0 ? text.Substring(0, timeZoneIndex) : text,
                branenorResponse,
                DateTimeStyles.None);
        }

        /// <summary>
        /// Used only by the string overloads. The thrown BranenorException embeds both the bad text
        /// and the full device response.
        /// </summary>
        private static DateTime ParseDateTime(string text, string branenorResponse, DateTimeStyles dateTimeStyles)
        {
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, dateTimeStyles, out DateTime dateTime))
            {
                throw new BranenorException(
                    string.Format(CultureInfo.InvariantCulture, "\"{0}\" is not a valid date time.\nResponse {1}", text, branenorResponse));
            }

            return dateTime;
        }

        /// <summary>
        /// Same mapping as the XAttribute overload, but nothing is ever logged; null and
        /// unrecognized text both give Unknown.
        /// </summary>
        private static RecordingStatus ParseRecordingStatus(string status)
        {
            switch (status?.ToUpperInvariant())
            {
                case "COMPLETED":
                    return RecordingStatus.Completed;
                case "RECORDING":
                    return RecordingStatus.Recording;
                case "INITIATED":
                    return RecordingStatus.Initiated;
                case "UNKNOWN":
                    return RecordingStatus.Unknown;
                default:
                    return RecordingStatus.Unknown;
            }
        }
    }
}
