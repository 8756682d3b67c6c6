/*
 * Collects XML names for the video output feature as static XName fields, each converted once from
 * a string when the class is first used, so code comparing elements can reuse the same atomized
 * instance.
 */
using System.Xml.Linq;

namespace IxtaLin.VideoOutput.Private
{
    internal static class VideoOutputXmlNames
    {
        /// <summary>
        /// Each string converts implicitly to an XName with no namespace, so it matches only
        /// unqualified names, and the comparison is case-sensitive.
        /// </summary>
        internal static readonly XName Active = "Active";
        /// <summary>
        /// Field names drop the "Get" prefix that the XML text carries, here and in the other
        /// Success fields whose text starts with it; GeneralSuccess and Success keep their text as
        /// is.
        /// </summary>
        internal static readonly XName ActiveModeSuccess = "GetActiveModeSuccess";
        internal static readonly XName AvailableValues = "AvailableValues";
        /// <summary>
        /// The XML text is "BGColor" with both letters upper case; a lookup spelled "BgColor" would
        /// not match.
        /// </summary>
        internal static readonly XName BgColor = "BGColor";
        internal static readonly XName ClockEnabled = "ClockEnabled";
        internal static readonly XName Color = "Color";
        internal static readonly XName CurrentValue = "CurrentValue";
        internal static readonly XName DateEnabled = "DateEnabled";
        internal static readonly XName Degrees = "Degrees";
        internal static readonly XName Deprecated = "Deprecated";
        internal static readonly XName Duration = "Duration";
        internal static readonly XName Enabled = "Enabled";
        internal static readonly XName Error = "Error";
        internal static readonly XName ErrorCode = "ErrorCode";
        internal static readonly XName ErrorDescription = "ErrorDescription";
        internal static readonly XName GeneralSuccess = "GeneralSuccess";
        internal static readonly XName Id = "Id";
        internal static readonly XName ImageOverlaySuccess = "GetImageOverlaySuccess";
        internal static readonly XName MirroringEnabled = "MirroringEnabled";
        internal static readonly XName MirroringSuccess = "GetMirroringSuccess";
        internal static readonly XName Mode = "Mode";
        internal static readonly XName Name = "Name";
        internal static readonly XName OverlayPath = "OverlayPath";
        internal static readonly XName Position = "Position";
        internal static readonly XName QuadViewSource = "QuadViewSource";
        internal static readonly XName QuadViewSuccess = "GetQuadViewSuccess";
        internal static readonly XName QuadViewSupport = "QuadViewSupport";
        internal static readonly XName Rotation = "Rotation";
        internal static readonly XName RotationSuccess = "GetRotationSuccess";
        internal static readonly XName SchemaVersion = "SchemaVersion";
        internal static readonly XName SchemaVersionsSuccess = "GetSchemaVersionsSuccess";
        internal static readonly XName SequenceSuccess = "GetSequenceSuccess";
        internal static readonly XName SourceSetting = "SourceSetting";
        internal static readonly XName SourceSettingsEnabledSuccess = "GetSourceSettingsEnabledSuccess";
        /// <summary>
        /// String is a plain XML name here, unrelated to System.String despite sharing its
        /// identifier inside this class.
        /// </summary>
        internal static readonly XName String = "String";
        internal static readonly XName Success = "Success";
        internal static readonly XName SupportedSuccess = "GetSupportedSuccess";
        internal static readonly XName TextEnabled = "TextEnabled";
        internal static readonly XName TextOverlaySuccess = "GetTextOverlaySuccess";
        internal static readonly XName VersionNumber = "VersionNumber";
        internal static readonly XName VideoSource = "VideoSource";
        internal static readonly XName VideoSourceDuration = "VideoSourceDuration";
        internal static readonly XName VideoSourcesSuccess = "GetVideoSourcesSuccess";
        /// <summary>
        /// XPos and YPos are spelled with a capital P, which must match exactly since XName
        /// comparison is case-sensitive.
        /// </summary>
        internal static readonly XName XPos = "XPos";
        internal static readonly XName YPos = "YPos";
    }
}
