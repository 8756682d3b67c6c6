/*
 * Turns XML text from a ZipStream device interface into schema versions, per-channel settings,
 * lists of supported values and profiles. Each public method rejects null or empty text, parses it
 * with XDocument and finds elements without regard to namespace. When the expected content is
 * missing, the document is searched for an error element, which raises an error-code exception;
 * only without one is a generic protocol exception raised. Malformed XML is turned into a protocol
 * exception. The get-status path reads the schema version first, because it decides whether an FPS
 * mode is read or defaulted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Telvonex.Core.Logging;
using IxtaLin.Common;
using IxtaLin.Private;

namespace IxtaLin.ZipStream.Private
{
    internal class ResponseParser : IResponseParser
    {
        /// <inheritdoc />
        public Version ParseGetSchemaVersionsResponse(string response)
        {
            ThrowIfEmpty(response);

            try
            {
                var root = XDocument.Parse(response);

                // Entries lacking a version element, or whose text Version.TryParse rejects, are
                // dropped silently rather than failing the whole response.
                var supportedVersions = root.DescendantsIgnoringNamespace(ZipStreamXmlNames.SchemaVersionElement)
                    .Select(element => element.ElementIgnoringNamespace(ZipStreamXmlNames.VersionNumberElement))
                    .Where(element => element != null)
                    .Select(element => ParseVersion(element.Value))
                    .Where(version => version != null)
                    .ToList();

                if (supportedVersions.Any() == false)
                {
                    // Throws if the device sent an error element; otherwise control falls through
                    // to the generic exception below.
                    CheckForErrorResponse(root);
                    ExceptionHelper.ThrowProtocolException("No schema versions in get schema version response. Response: {0}", response);
                }

                // Version compares numerically per component, so "1.9" and "1.10" yield 1.10, not
                // 1.9.
                return supportedVersions.Max();
            }
            catch (XmlException e)
            {
                throw ExceptionHelper.GetProtocolException(e, "Failed to parse get schema versions response: {0}, {1}", response, e.Message);
            }
        }

        /// <inheritdoc />
        public void ParseSetStrengthResponse(string response)
        {
            // Set responses carry no data; only a general success element is required.
            ParseSetResponse(response);
        }

        /// <inheritdoc />
        public void ParseSetGopResponse(string response)
        {
            ParseSetResponse(response);
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<int, ZipStreamSettings> ParseGetStatusResponse(string response)
        {
            ThrowIfEmpty(response);

            var retval = new Dictionary<int, ZipStreamSettings>();

            try
            {
                var root = XDocument.Parse(response);
                // Throws before any status is read if the version attribute is absent, so a
                // version-less status response never yields settings.
                var version = ParseSchemaVersion(root);

                var statusElements = root.DescendantsIgnoringNamespace(ZipStreamXmlNames.StatusElement).ToList();

                if (statusElements.Any() == false)
                {
                    CheckForErrorResponse(root);
                    ExceptionHelper.ThrowProtocolException("No statuses in get status response. Response: {0}", response);
                }

                foreach (var statusElement in statusElements)
                {
                    // A repeated channel number overwrites the earlier entry, so the last status
                    // wins. Below schema 1.1 the FPS element is not read at all and UseGopMode is
                    // used instead.
                    retval[ParseChannel(statusElement)] =
                        new ZipStreamSettings(
                            ParseStrength(statusElement),
                            ParseGopMode(statusElement),
                            ParseMaxGopLength(statusElement),
                            IsFpsModeSupported(version) ? ParseFpsMode(statusElement) : FpsMode.UseGopMode);
                }
            }
            catch (XmlException e)
            {
                throw ExceptionHelper.GetProtocolException(e, "Failed to parse get status response: {0}, {1}", response, e.Message);
            }

            return retval;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<Strength> ParseListStrengthsResponse(string response)
        {
            // Values the converter maps to Unknown are filtered out; if every value is unknown the
            // list counts as empty and goes through the error check.
            return ParseListResponse(response, ZipStreamXmlNames.StrengthElement, Converter.ToStrength, Strength.Unknown); // do not include unknown strengths
        }

        /// <inheritdoc />
        public IReadOnlyCollection<GopMode> ParseListGopModesResponse(string response)
        {
            return ParseListResponse(response, ZipStreamXmlNames.GopModeElement, Converter.ToGopMode, GopMode.Unknown); // do not include unknown modes
        }

        /// <inheritdoc />
        public IReadOnlyCollection<FpsMode> ParseListFpsModesResponse(string response)
        {
            return ParseListResponse(response, ZipStreamXmlNames.FpsModeElement, Converter.ToFpsMode, FpsMode.Unknown); // do not include unknown modes
        }

        /// <inheritdoc />
        public void ParseSetFpsModeResponse(string response)
        {
            ParseSetResponse(response);
        }

        /// <inheritdoc />
        public IReadOnlyCollection<ZipStreamProfile> ParseListZipStreamProfiles(string response)
        {
            ThrowIfEmpty(response);

            try
            {
                var root = XDocument.Parse(response);
                // Unlike the other parsers, the error check runs unconditionally and a success
                // element is then required even before profiles are read.
                CheckForErrorResponse(root);

                if (root.DescendantsIgnoringNamespace(ZipStreamXmlNames.SuccessElement).Any() == false)
                {
                    ExceptionHelper.ThrowProtocolException("Invalid response: {0}", root);
                }

                var profileElements = root.DescendantsIgnoringNamespace(ZipStreamXmlNames.ZipStreamProfile);

                var profiles = new List<ZipStreamProfile>();
                foreach (var profileElement in profileElements)
                {
                    // A profile missing its name or max-level element makes .Value fail; the catch
                    // below reports that as a protocol exception.
                    var name = profileElement.ElementIgnoringNamespace(ZipStreamXmlNames.ZipStreamName).Value;
                    var maxLevel = ParseInt(profileElement.ElementIgnoringNamespace(ZipStreamXmlNames.ZipStreamMaxLevel).Value);

                    profiles.Add(new ZipStreamProfile(Converter.ToProfileName(name), maxLevel));
                }

                // A success response with no profile elements returns an empty list.
                return profiles;
            }
            catch (Exception ex) when (ex.IsNotFatal() && !(ex is BranenorZipStreamErrorCodeException))
            {
                // Error-code exceptions escape unchanged so callers can see the device code; every
                // other non-fatal failure is wrapped here.
                throw new BranenorProtocolException("Unable to parse ZipStream profiles", ex);
            }
        }

        /// <summary>
        /// FPS mode data is only present from schema 1.1 onward.
        /// </summary>
        private static readonly Version MinimumFpsModeSchemaVersion = new Version(1, 1);

        private static Version ParseSchemaVersion(XContainer response)
        {
            // Element here matches the document's root by exact name, namespace included; a
            // missing element or attribute yields null, which ParseVersion turns into null.
            var version = ParseVersion(response.Element(ZipStreamXmlNames.ZipStreamResponseElement)?.Attribute(ZipStreamXmlNames.SchemaVersionAttribute)?.Value);
            if (version == null)
            {
                ExceptionHelper.ThrowProtocolException("Schema version missing in response. Response: {0}", response);
            }

            return version;
        }

        private static Version ParseVersion(string versionString)
        {
            // Version.TryParse needs at least major and minor, so "1" gives null while "1.1"
            // parses.
            return Version.TryParse(versionString, out var version) ? version : null;
        }

        private static bool IsFpsModeSupported(Version schemaVersion)
        {
            // For example 1.0 gives false, while 1.1 and 2.0 give true.
            return MinimumFpsModeSchemaVersion <= schemaVersion;
        }

        private static void ParseSetResponse(string response)
        {
            ThrowIfEmpty(response);

            try
            {
                ParseGeneralResponse(XDocument.Parse(response));
            }
            catch (XmlException e)
            {
                ExceptionHelper.ThrowProtocolException(e, "Invalid response: {0}, {1}", response, e.Message);
            }
        }

        private static void ParseGeneralResponse(XContainer root)
        {
            // With a success element present the response is accepted without looking for errors.
            if (!root.DescendantsIgnoringNamespace(ZipStreamXmlNames.GeneralSuccessElement).Any())
            {
                CheckForErrorResponse(root);
                ExceptionHelper.ThrowProtocolException("Invalid response: {0}", root);
            }
        }

        private static IReadOnlyCollection<T> ParseListResponse<T>(string response, XName listElementName, Func<string, T> selector, T valueToSkip)
        {
            ThrowIfEmpty(response);

            try
            {
                var root = XDocument.Parse(response);

                var values = root.DescendantsIgnoringNamespace(listElementName).Select(element => selector(element.Value)).Where(t => !t.Equals(valueToSkip)).ToList().AsReadOnly();

                if (values.Any() == false)
                {
                    CheckForErrorResponse(root);
                    ExceptionHelper.ThrowProtocolException("Invalid response: {0}", root);
                }

                return values;
            }
            catch (XmlException e)
            {
                throw ExceptionHelper.GetProtocolException(e, "Failed to parse get status response: {0}", e.Message);
            }
        }

        private static void CheckForErrorResponse(XContainer parsedResponse)
        {
            // Only the first error element is reported, even if several are present.
            var errorElement = parsedResponse.DescendantsIgnoringNamespace(ZipStreamXmlNames.ErrorElement).FirstOrDefault();

            if (errorElement != null)
            {
                try
                {
                    var errorCodeElement = errorElement.Element(ZipStreamXmlNames.ErrorCodeElement);
                    var descriptionElement = errorElement.Element(ZipStreamXmlNames.DescriptionElement);

                    // A missing code element gives null, ParseInt then throws, and the catch below
                    // wraps that. The enum cast does not check that the number is a defined code.
                    var errorCode = (ZipStreamErrorCode)ParseInt(errorCodeElement?.Value);
                    var description = descriptionElement?.Value;

                    Log.Info($"Error response. ErrorCode: {errorCode}, Description: {description}");

                    // Thrown inside the try, but the filter excludes this type, so it leaves the
                    // method unwrapped.
                    throw new BranenorZipStreamErrorCodeException(errorCode, description);
                }
                catch (Exception ex) when (ex.IsNotFatal() && !(ex is BranenorZipStreamErrorCodeException))
                {
                    // Parse failures are wrapped here as a protocol exception, with the original
                    // kept as the inner exception. The error-code exception above passes through.
                    throw ExceptionHelper.GetProtocolException(ex, "Failed to parse error response: {0}", ex.Message);
                }
            }
        }

        private static int ParseChannel(XContainer statusElement)
        {
            return ParseInt(statusElement, ZipStreamXmlNames.ChannelElement);
        }

        private static int ParseMaxGopLength(XContainer statusElement)
        {
            return ParseInt(statusElement, ZipStreamXmlNames.MaxGopLengthElement);
        }

        private static int ParseInt(XContainer statusElement, XName elementName)
        {
            return statusElement.ParseElementValue(elementName, ParseInt);
        }

        private static Strength ParseStrength(XContainer statusElement)
        {
            return statusElement.ParseElementValue(ZipStreamXmlNames.StrengthElement, Converter.ToStrength);
        }

        private static GopMode ParseGopMode(XContainer statusElement)
        {
            return statusElement.ParseElementValue(ZipStreamXmlNames.GopModeElement, Converter.ToGopMode);
        }

        private static FpsMode ParseFpsMode(XContainer statusElement)
        {
            // Only the FPS element may be empty; the other status fields are read without
            // allowEmpty.
            return statusElement.ParseElementValue(ZipStreamXmlNames.FpsModeElement, Converter.ToFpsMode, allowEmpty: true);
        }

        private static int ParseInt(string value)
        {
            // Integer style accepts surrounding whitespace and a leading sign; out-of-range values
            // such as "2147483648" fail and become a protocol exception.
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int iValue))
            {
                ExceptionHelper.ThrowProtocolException("Could not parse {0}", value);
            }

            return iValue;
        }

        private static void ThrowIfEmpty(string response)
        {
            // Whitespace-only text passes this check and then fails in XDocument.Parse as an
            // XmlException.
            if (string.IsNullOrEmpty(response))
            {
                throw new BranenorProtocolException("Response is empty.");
            }
        }
    }
}
