/*
 * Holds the XML element and attribute names used when reading ZipStream CGI replies, created once
 * as static XName values so lookups reuse the same instances. The names cover success and error
 * replies, schema versions, per-channel status fields and profile entries.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace IxtaLin.ZipStream.Private
{
    internal static class ZipStreamXmlNames
    {
        internal static readonly XName GeneralSuccessElement = (XName)"GeneralSuccess";
        internal static readonly XName SuccessElement = (XName)"Success";
        internal static readonly XName ErrorElement = (XName)"GeneralError";
        internal static readonly XName ErrorCodeElement = (XName)"ErrorCode";
        internal static readonly XName DescriptionElement = (XName)"Description";

        internal static readonly XName ZipStreamResponseElement = (XName)"ZipStreamResponse";

        /// <summary>
        /// Both names have the same local name; the separate fields let code say whether it reads
        /// an attribute or an element.
        /// </summary>
        internal static readonly XName SchemaVersionAttribute = (XName)"SchemaVersion";
        internal static readonly XName SchemaVersionElement = (XName)"SchemaVersion";

        internal static readonly XName VersionNumberElement = (XName)"VersionNumber";

        internal static readonly XName StatusElement = (XName)"Status";
        internal static readonly XName ChannelElement = (XName)"Channel";
        internal static readonly XName StrengthElement = (XName)"Strength";
        internal static readonly XName GopModeElement = (XName)"GopMode";
        internal static readonly XName MaxGopLengthElement = (XName)"MaxGopLength";
        internal static readonly XName FpsModeElement = (XName)"FpsMode";
        internal static readonly XName ZipStreamProfile = (XName)"Profile";
        internal static readonly XName ZipStreamName = (XName)"Name";
        internal static readonly XName ZipStreamMaxLevel = (XName)"MaxLevel";
    }
}
