/*
 * Turns XML response strings from the video output API into typed results, with one Parse method
 * per get or set request. Every public method first passes the text through ParseXml, which
 * rejects empty or malformed input. ParseXml also turns any document without a Success element
 * into a protocol exception built from its Error element, and set methods stop there. Get methods
 * then pick out their elements by local name, ignoring namespaces, and convert them through shared
 * helpers: ParseListResponse and ParseContainer flatten repeated items into name-to-value
 * dictionaries, while ParseInt, ParseUInt and ParseBool turn bad values into protocol exceptions.
 * Most get methods throw a protocol exception when they find nothing to return.
 */
namespace IxtaLin.VideoOutput.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using IxtaLin.Common;
    using IxtaLin.Private;

    /// <summary>
    /// Response parser for video output API.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        /// <inheritdoc/>
        public Version ParseGetSchemaVersionsResponse(string response)
        {
            // Each SchemaVersion is reduced to its VersionNumber child. Entries with no such
            // child, or whose text Version.TryParse rejects (for example a bare "2", which has
            // only one component), are dropped instead of failing the call.
            var versions =
                ParseXml(response).DescendantsIgnoringNamespace(VideoOutputXmlNames.SchemaVersion)
                    .Select(element => element.ElementIgnoringNamespace(VideoOutputXmlNames.VersionNumber))
                    .Where(element => element != null)
                    .Select(element => ParseVersion(element.Value))
                    .Where(version => version != null)
                    .ToList();

            // Throws only when every candidate was dropped. Otherwise Max below compares component
            // by component, so of 1.9 and 1.10 it returns 1.10.
            if (!versions.Any())
            {
                throw ExceptionHelper.GetProtocolException(
                    "No schema versions in get schema version response. Response: {0}",
                    response);
            }

            /*
             There should only be one version in the list, but just in case there are more we'll return the max one.
             */
            return versions.Max();
        }

        /// <inheritdoc/>
        public IReadOnlyList<VideoSource> ParseGetVideoSourcesResponse(string response)
        {
            // Items without a Name child map to null and are filtered out by ParseListResponse.
            // Once Name is present, Id and Active are read through the dictionary indexer and must
            // parse as int and bool.
            return ParseListResponse(
                response,
                VideoOutputXmlNames.VideoSource,
                videoSource =>
                {
                    if (videoSource.ContainsKey("Name"))
                    {
                        return new VideoSource(videoSource["Name"], ParseInt(videoSource["Id"]), ParseBool(videoSource["Active"]));
                    }

                    return null;
                },
                "get video sources");
        }

        /// <inheritdoc />
        public void ParseSetVideoSourcesResponse(string response)
        {
            // Currently the only possible response is success. We can ignore the fact that the `Sources` element may be empty because then we threw an exception.
            ParseXml(response);
        }

        /// <inheritdoc/>
        public bool ParseGetMirroringResponse(string response)
        {
            // ParseXml runs outside the try block, so its own protocol exceptions are not wrapped
            // a second time.
            var xmlResponse = ParseXml(response);

            try
            {
                // Only "true" (in any case) counts as enabled.
                // SingleOrDefault returns false when the element is missing and throws when it
                // appears more than once; that exception is turned into a protocol error below.
                var mirroring = xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.MirroringEnabled).Select(element => string.Equals(element?.Value?.Trim(), bool.TrueString, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();

                return mirroring;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                throw ExceptionHelper.GetProtocolException(ex, "Failed to parse get mirroring response: {0}, {1}", response, ex.Message);
            }
        }

        /// <inheritdoc />
        public void ParseSetMirroringResponse(string response)
        {
            // Currently the only possible response is success
            ParseXml(response);
        }

        /// <inheritdoc/>
        public IReadOnlyList<VideoSourceSequenceDuration> ParseGetSequenceResponse(string response)
        {
            // Both Id and Duration must be present and parse as unsigned. For example, a Duration
            // of "-5" fails uint.TryParse and aborts the whole list with a protocol exception.
            return ParseListResponse(
                response,
                VideoOutputXmlNames.VideoSourceDuration,
                duration => new VideoSourceSequenceDuration(ParseUInt(duration["Id"]), ParseUInt(duration["Duration"])),
                "get video source durations");
        }

        /// <inheritdoc />
        public void ParseSetSequenceResponse(string response)
        {
            // Currently the only possible response is success. We can ignore the fact that the VideoSourceDuration element may be empty because then we throw an exception.
            ParseXml(response);
        }

        /// <inheritdoc/>
        public IReadOnlyList<uint> ParseGetQuadViewResponse(string response)
        {
            // Returns the Id of each QuadViewSource in document order; an item missing Id throws
            // from the dictionary indexer.
            return ParseListResponse(
                response,
                VideoOutputXmlNames.QuadViewSource,
                quadViewSource => ParseUInt(quadViewSource["Id"]),
                "get quad view");
        }

        /// <inheritdoc />
        public void ParseSetQuadViewResponse(string response)
        {
            // Currently the only possible response is success. We can ignore the fact that the QuadViewSource element may be empty.
            ParseXml(response);
        }

        /// <inheritdoc/>
        public IReadOnlyList<Rotation> ParseGetRotationResponse(string response)
        {
            // Each Rotation needs Degrees as an int and QuadViewSupport and Active as bools.
            // Nothing is filtered, so one malformed entry fails the whole list.
            return ParseListResponse(
                response,
                VideoOutputXmlNames.Rotation,
                quadViewSource => new Rotation(ParseInt(quadViewSource["Degrees"]), ParseBool(quadViewSource["QuadViewSupport"]), ParseBool(quadViewSource["Active"])),
                "get quad view");
        }

        /// <inheritdoc />
        public void ParseSetRotationResponse(string response)
        {
            // Currently the only possible response is success. We can ignore the fact that the Rotation element may be empty.
            ParseXml(response);
        }

        /// <inheritdoc/>
        public TextOverlay ParseGetTextOverlayResponse(string response)
        {
            // SingleOrDefault yields null when TextOverlaySuccess is absent, which falls through
            // to the exception below, but it throws if the element appears more than once.
            var textOverlayContainer = ParseXml(response).DescendantsIgnoringNamespace(VideoOutputXmlNames.TextOverlaySuccess).SingleOrDefault();

            
            // Children are keyed by local name and kept as elements, not strings, because each
            // setting carries nested CurrentValue and AvailableValues children; a repeated child
            // name makes ToDictionary throw.
            var textOverlayParams = textOverlayContainer?.Elements().ToDictionary(el => el.Name.LocalName, el => el);

            if (textOverlayParams != null && textOverlayParams.Any())
            {
                return TextOverlayParser.Parse(textOverlayParams);
            }

            throw ExceptionHelper.GetProtocolException(
                "No items in the get text overlay response: {0}",
                response);
        }

        /// <inheritdoc />
        public void ParseSetTextOverlayResponse(string response)
        {
            ParseXml(response);
        }

        /// <inheritdoc/>
        public ImageOverlay ParseGetImageOverlayResponse(string response)
        {
            var xmlResponse = ParseXml(response);

            // Each of the four settings must occur exactly once, with exactly one CurrentValue
            // inside. Otherwise Single throws InvalidOperationException, which is not converted to
            // a protocol exception here.
            var enabled = xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.Enabled).Single().DescendantsIgnoringNamespace(VideoOutputXmlNames.CurrentValue).Single().ParseBool();
            var x = xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.XPos).Single().DescendantsIgnoringNamespace(VideoOutputXmlNames.CurrentValue).Single().ParseInt();
            var y = xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.YPos).Single().DescendantsIgnoringNamespace(VideoOutputXmlNames.CurrentValue).Single().ParseInt();
            // The path is returned as the raw element text, with no trimming or checking.
            var imagePath = xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.OverlayPath).Single().DescendantsIgnoringNamespace(VideoOutputXmlNames.CurrentValue).Single().Value;

            return new ImageOverlay(enabled, x, y, imagePath);
        }

        /// <inheritdoc />
        public void ParseSetImageOverlayResponse(string response)
        {
            ParseXml(response);
        }

        /// <inheritdoc/>
        public IDictionary<int, bool> ParseGetSourceSettingsEnabledResponse(string response)
        {
            // The list is built once so the emptiness check and the later loop see the same
            // elements.
            var sourceSettings = ParseXml(response).DescendantsIgnoringNamespace(VideoOutputXmlNames.SourceSetting).ToList();
            if (!sourceSettings.Any())
            {
                throw ExceptionHelper.GetProtocolException("No video source durations in the get sequence response. Response: {0}", response);
            }

            return GetSourceSettingsEnabledFromParsedResponse(response, sourceSettings);
        }

        /// <inheritdoc />
        public void ParseSetSourceSettingsEnabledResponse(string response)
        {
            // Currently the only possible response is success. We can ignore the fact that the VideoSourceDuration element may be empty because then we throw an exception.
            ParseXml(response);
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<VideoOutputCapabilityKey, bool> ParseGetSupportedResponse(string response)
        {
            // ParseContainer returns null when SupportedSuccess is missing, so a missing element
            // and an element with no children are rejected alike.
            var supported = ParseContainer(ParseXml(response).DescendantsIgnoringNamespace(VideoOutputXmlNames.SupportedSuccess).SingleOrDefault());
            if (supported == null || !supported.Any())
            {
                throw ExceptionHelper.GetProtocolException("No supported features in the get supported response. Response: {0}", response);
            }

            // Features the device omits are reported as false, since false is passed as the
            // default.
            return ParseVideoOutputCapabilityValues(supported, false);
        }

        /// <inheritdoc/>
        public IDictionary<VideoOutputMode, bool> ParseGetActiveModeResponse(string response)
        {
            var xmlResponse = ParseXml(response);
            var activeModes = GetModes(response, xmlResponse);

            return GetActiveModeFromParsedResponse(response, activeModes);
        }

        /// <inheritdoc />
        public void ParseSetActiveModeResponse(string response)
        {
            ParseXml(response);
        }

        /// <summary>
        /// Builds an id-to-enabled map. Any entry whose Id is not an int, or whose Enabled is
        /// missing or not a bool, rejects the whole response, and a repeated Id makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private static IDictionary<int, bool> GetSourceSettingsEnabledFromParsedResponse(string response, IEnumerable<XElement> sourceSettings)
        {
            var result = new Dictionary<int, bool>();
            foreach (var sourceSetting in sourceSettings)
            {
                var id = sourceSetting.DescendantsIgnoringNamespace(VideoOutputXmlNames.Id).SingleOrDefault()?.Value;

                if (int.TryParse(id, out int temp))
                {
                    var isEnabled = sourceSetting.DescendantsIgnoringNamespace(VideoOutputXmlNames.Enabled).SingleOrDefault()?.ParseBool();

                    if (isEnabled.HasValue)
                    {
                        result.Add(temp, isEnabled.Value);
                        continue;
                    }
                }

                throw ExceptionHelper.GetProtocolException("Invalid source setting in response. Response: {0}", response);
            }

            if (!result.Any())
            {
                throw ExceptionHelper.GetProtocolException("No video source durations in the get sequence response. Response: {0}", response);
            }

            return result;
        }

        /// <summary>
        /// Follows the same pattern as the source settings loop, keyed by VideoOutputMode.
        /// Enum.TryParse here is case-sensitive and also accepts numeric strings, so a Name of "1"
        /// maps to the enum value 1 even when no member has that value; a repeated mode makes Add
        /// throw.
        /// </summary>
        private static IDictionary<VideoOutputMode, bool> GetActiveModeFromParsedResponse(string response, IEnumerable<XElement> activeModes)
        {
            var result = new Dictionary<VideoOutputMode, bool>();
            foreach (var activeMode in activeModes)
            {
                var modeName = activeMode
                    .DescendantsIgnoringNamespace(VideoOutputXmlNames.Name)
                    .SingleOrDefault()?.Value;

                if (Enum.TryParse(modeName, out VideoOutputMode x))
                {
                    var isActive = activeMode
                        .DescendantsIgnoringNamespace(VideoOutputXmlNames.Active)
                        .SingleOrDefault()?.ParseBool();

                    if (isActive.HasValue)
                    {
                        result.Add(x, isActive.Value);
                        continue;
                    }
                }

                throw ExceptionHelper.GetProtocolException("Invalid active mode in response. Response: {0}", response);
            }

            return result;
        }

        /// <summary>
        /// Throws only when ActiveModeSuccess is missing. If it is present with no Mode elements,
        /// the empty list is returned, and the caller then yields an empty dictionary.
        /// </summary>
        private static IEnumerable<XElement> GetModes(string response, XDocument xmlResponse)
        {
            var modes =
                xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.ActiveModeSuccess)
                    .SingleOrDefault()
                    ?.DescendantsIgnoringNamespace(VideoOutputXmlNames.Mode)
                    .ToList();

            if (modes == null)
            {
                throw ExceptionHelper.GetProtocolException(
                    "No active modes in the get active modes response. Response: {0}",
                    response);
            }

            return modes;
        }

        /// <summary>
        /// Returns null rather than throwing so the schema version query can filter out unparsable
        /// entries.
        /// </summary>
        private static Version ParseVersion(string versionString)
        {
            Version result;

            if (!Version.TryParse(versionString, out result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Finds every element named xmlElementName, flattens each into a child-name-to-text
        /// dictionary, applies parser and drops null results. For example, three VideoSource
        /// elements of which one lacks Name yield a list of two. Throws a protocol exception naming
        /// requestName when nothing is left.
        /// </summary>
        private static IReadOnlyList<T> ParseListResponse<T>(string response, XName xmlElementName, Func<Dictionary<string, string>, T> parser, string requestName)
        {
            var items = ParseXml(response).DescendantsIgnoringNamespace(xmlElementName).Select(ParseContainer).Where(item => item != null)
                .Select(parser).Where(item => item != null).ToList();
            if (items.Any())
            {
                return items;
            }

            throw ExceptionHelper.GetProtocolException(
                "No items in the {0} response: {1}",
                requestName,
                response);
        }

        private static Dictionary<string, string> ParseContainer(XContainer container)
        {
            // Only direct children are read, and Value concatenates all text nested inside each
            // one; duplicate child names make ToDictionary throw ArgumentException, and a null
            // container gives null.
            return container?.Elements().ToDictionary(element => element.Name.LocalName, element => element.Value);
        }

        /// <summary>
        /// Called by ParseXml for documents without Success. When no Error element exists either,
        /// the whole document goes into the message instead.
        /// </summary>
        private static BranenorProtocolException GetExceptionForErrorResponse(XContainer errorResponse)
        {
            var responseBody = errorResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.Error).SingleOrDefault();
            if (responseBody == null)
            {
                return ExceptionHelper.GetProtocolException(
                    "Invalid response: {0}",
                    errorResponse);
            }

            // Element does a namespace-aware lookup, unlike the other lookups in this class, and
            // the elements themselves (or null) are passed to the message rather than their Value.
            var errorCode = responseBody.Element(VideoOutputXmlNames.ErrorCode);
            var description = responseBody.Element(VideoOutputXmlNames.ErrorDescription);

            return ExceptionHelper.GetProtocolException(
                "Error response. ErrorCode: {0}, Description: {1}",
                errorCode,
                description);
        }

        /// <summary>
        /// Uses the current culture's integer rules; any failure, including null, becomes a
        /// protocol exception that names the offending text.
        /// </summary>
        private static int ParseInt(string value)
        {
            int result;
            if (!int.TryParse(value, out result))
            {
                throw ExceptionHelper.GetProtocolException("Could not parse {0}", value);
            }

            return result;
        }

        /// <summary>
        /// Rejects negative text as well as non-numeric text, since uint.TryParse fails on a
        /// leading minus sign.
        /// </summary>
        private static uint ParseUInt(string value)
        {
            uint result;
            if (!uint.TryParse(value, out result))
            {
                throw ExceptionHelper.GetProtocolException("Could not parse {0}", value);
            }

            return result;
        }

        /// <summary>
        /// bool.TryParse accepts only true or false, ignoring case and surrounding whitespace, so
        /// "1" or "yes" is rejected.
        /// </summary>
        private static bool ParseBool(string value)
        {
            bool result;
            if (!bool.TryParse(value, out result))
            {
                throw ExceptionHelper.GetProtocolException("Could not parse {0}", value);
            }

            return result;
        }

        /// <summary>
        /// Produces an entry for every member of VideoOutputCapabilityKey, looking each one up by
        /// its exact enum name. Keys in dict that match no member are ignored, and a matching key
        /// with a non-bool value throws from ParseBool.
        /// </summary>
        private static IReadOnlyDictionary<VideoOutputCapabilityKey, bool> ParseVideoOutputCapabilityValues(
            IReadOnlyDictionary<string, string> dict,
            bool defaultValue)
        {
            var result = new Dictionary<VideoOutputCapabilityKey, bool>();
            foreach (VideoOutputCapabilityKey enumValue in Enum.GetValues(typeof(VideoOutputCapabilityKey)))
            {
                string stringValue;
                result.Add(
                    enumValue,
                    dict.TryGetValue(enumValue.ToString(), out stringValue) ? ParseBool(stringValue) : defaultValue);
            }

            return result;
        }

        private static XDocument ParseXml(string response)
        {
            // Null and empty text are rejected up front so they surface as protocol exceptions
            // like every other bad response.
            if (string.IsNullOrEmpty(response))
            {
                throw ExceptionHelper.GetProtocolException("Invalid response {0}", response);
            }

            try
            {
                var xmlResponse = XDocument.Parse(response);
                // Success may sit anywhere in the document; only its presence is checked, not its
                // position or content.
                if (!xmlResponse.DescendantsIgnoringNamespace(VideoOutputXmlNames.Success).Any())
                {
                    // This protocol exception is not an XmlException, so it passes through the
                    // catch below unchanged.
                    throw GetExceptionForErrorResponse(xmlResponse);
                }

                return xmlResponse;
            }
            catch (XmlException e)
            {
                // Malformed XML is wrapped together with the raw response and the parser's
                // message; other exception types are not caught here.
                throw ExceptionHelper.GetProtocolException(e, "Failed to parse response: {0}, {1}", response, e.Message);
            }
        }
    }
}
