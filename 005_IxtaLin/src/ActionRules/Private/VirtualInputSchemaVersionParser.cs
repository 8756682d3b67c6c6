/*
 * Reads the list of schema versions from a device's XML response. Every SchemaVersion element
 * anywhere in the document becomes one VirtualInputSchemaVersion. A VersionNumber child is
 * preferred, and MajorVersion and MinorVersion are read only when it is absent. Malformed values
 * and an empty result raise a protocol exception instead of being skipped.
 */
namespace IxtaLin.ActionRules.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaLin.Common;

    /// <summary>
    /// SchemaVersion parser.
    /// </summary>
    internal static class VirtualInputSchemaVersionParser
    {
        /// <summary>
        /// Each constant equals its own name and is used as an XML element name. Both Deprecated
        /// and Depricated are read, the latter only on the VersionNumber path.
        /// </summary>
        private const string SchemaVersion = nameof(SchemaVersion);
        private const string VersionNumber = nameof(VersionNumber);
        private const string MajorVersion = nameof(MajorVersion);
        private const string MinorVersion = nameof(MinorVersion);
        private const string Deprecated = nameof(Deprecated);
        private const string Depricated = nameof(Depricated);

        /// <summary>
        /// Parsing schema versions.
        /// </summary>
        /// <param name="xmlResponse">xml from device.</param>
        /// <returns>Supported schema versions.</returns>
        public static IReadOnlyList<VirtualInputSchemaVersion> ParseVersion(string xmlResponse)
        {
            var response = XElement.Parse(xmlResponse);
            // Element names are resolved in the root's default namespace, so children in any other
            // namespace are not found.
            XNamespace ns = response.GetDefaultNamespace();

            var schemaVersions = response.Descendants(ns + SchemaVersion)
                .Select(element => ParseVirtualInputSchemaVersion(element, ns))
                .ToArray();

            // ExceptionHelper builds the exception and this line throws it, with the raw response
            // included in the message.
            return schemaVersions.IsEmpty() ? throw ExceptionHelper.GetProtocolException("No schema versions in get schema version response. Response: {0}", xmlResponse) : schemaVersions;
        }

        private static VirtualInputSchemaVersion ParseVirtualInputSchemaVersion(XElement element, XNamespace ns)
        {
            var versionNumber = ParseVersionNumber(element, ns);

            if (versionNumber != null)
            {
                return versionNumber.Value;
            }

            // Reached only when VersionNumber is missing; a VersionNumber that is present but
            // unparsable throws earlier instead of falling back.
            return ParseMajorMinor(element, ns);
        }

        private static VirtualInputSchemaVersion? ParseVersionNumber(XElement element, XNamespace ns)
        {
            var version = element.Element(ns + VersionNumber)?.Value;
            if (version == null)
            {
                return null;
            }

            // Version.TryParse needs two to four dot-separated numbers, so "1.4" becomes version
            // 1.4, while "1" fails and throws.
            if (Version.TryParse(version, out var versionToAdd))
            {
                var depricatedElement = element.Element(ns + Depricated);
                // Only the exact, case-sensitive text "true" sets the flag; a missing element
                // means not deprecated.
                var depricated = depricatedElement != null && depricatedElement.Value == "true";
                return new VirtualInputSchemaVersion(versionToAdd, depricated);
            }

            throw ExceptionHelper.GetProtocolException("Version invalid. Current value: {0}", version);
        }

        private static VirtualInputSchemaVersion ParseMajorMinor(XElement element, XNamespace ns)
        {
            var majorVersion = element.Element(ns + MajorVersion)?.Value;
            var minorVersion = element.Element(ns + MinorVersion)?.Value;

            // Surrounding whitespace is allowed, so " 2 " parses as 2, but "2.0" fails and throws.
            if (majorVersion == null || !int.TryParse(majorVersion, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out var major))
            {
                throw ExceptionHelper.GetProtocolException("Major version missing or invalid. Current value: {0}", majorVersion);
            }

            if (minorVersion == null || !int.TryParse(minorVersion, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out var minor))
            {
                throw ExceptionHelper.GetProtocolException("Minor version missing or invalid. Current value: {0}", minorVersion);
            }

            var deprecatedElement = element.Element(ns + Deprecated);
            var deprecated = deprecatedElement != null && deprecatedElement.Value == "true";
            // For example, MajorVersion 1 and MinorVersion 3 with no Deprecated element yield
            // version 1.3, not deprecated.
            return new VirtualInputSchemaVersion(new Version(major, minor), deprecated);
        }
    }
}
