/*
 * Turns device replies about applications into result objects. XML replies for listing and for
 * getting or setting configuration go through VerifyResponseXml, which requires non-blank,
 * well-formed XML with a reply root, and are then checked for a result attribute. Plain-text
 * replies for control, upload and license key are trimmed and matched against OK or an ERROR:
 * prefix followed by a numeric code. Codes and error types map to enum values through
 * per-operation switches, and anything unrecognized throws BranenorProtocolException. Only the V2
 * listing skips unreadable entries with a warning instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Logging;

namespace IxtaLin.Applications.Private
{
    internal class ResponseParser : IResponseParser
    {
        private const string OK = "OK";
        private const string ErrorWithColon = "ERROR:";
        private const string ApplicationElementName = "application";

        /// <summary>
        /// These are the numeric codes that follow ERROR: in plain-text replies. Each parse method
        /// accepts only its own subset, and a code outside that subset throws.
        /// </summary>
        private const int Error = 10;
        private const int ApplicationNotFound = 4;
        private const int ApplicationAlreadyRunning = 6;
        private const int ApplicationNotRunning = 7;
        private const int CouldNotStartApplication = 8;
        private const int AnotherApplicationIsAlreadyRunning = 9;

        private const int PackageNotValid = 1;
        private const int VerificationFailed = 2;
        private const int PackageTooLarge = 3;
        private const int PackageNotCompatible = 5;

        private const int InvalidLicenseKey = 21;
        private const int UploadFailed = 22;
        private const int ApplicationIdDoesNotMatch = 25;
        private const int ApplicationVersionNotInSpan = 26;
        private const int BadConfiguration = 29;
        private const int IncorrectSerialNumber = 30;

        /// <summary>
        /// Values of the type attribute in error replies to a set-configuration call, mapped by
        /// GetErrorType with exact, case-sensitive matching.
        /// </summary>
        private const string NoSuchApplication = "no_such_application";
        private const string BadRequest = "bad_request";
        private const string Internal = "internal";

        public IEnumerable<CameraApplication> ParseListInstalledApplicationsResponse(string response)
        {
            var replyElement = VerifyResponseXml(response);

            var resultAttribute = replyElement.Attribute("result");
            // The comparison is case-sensitive, so result="OK" is rejected like a missing
            // attribute.
            if (resultAttribute == null || resultAttribute.Value != "ok")
            {
                throw new BranenorProtocolException("result attribute missing or does not have value ok");
            }

            // Any application element without a lowercase name attribute makes the whole parse
            // throw.
            return GetListOfInstalledApplicationsFromResponse(replyElement);
        }

        public IEnumerable<CameraApplicationV2> ParseListInstalledApplicationsResponseV2(string response)
        {
            var replyElement = VerifyResponseXml(response);

            var resultAttribute = replyElement.Attribute("result");
            if (resultAttribute == null || resultAttribute.Value != "ok")
            {
                throw new BranenorProtocolException("result attribute missing or does not have value ok");
            }

            // Unlike the V1 listing, entries that cannot be read are dropped with a warning and
            // the rest of the list is kept.
            return GetListOfInstalledApplicationsFromResponseV2(replyElement);
        }

        public XDocument ParseGetApplicationConfigurationResponse(string response)
        {
            var replyElement = VerifyResponseXml(response);

            var resultAttribute = replyElement.Attribute("result");
            if (resultAttribute == null || resultAttribute.Value != "ok")
            {
                throw new BranenorProtocolException("result attribute missing or does not have value ok");
            }

            // Descendants walks the subtree in document order, so the first descendant is the
            // reply's first child element, which is returned together with its own children.
            var appElement = replyElement.Descendants().FirstOrDefault();
            if (appElement == null)
            {
                // A reply with result="ok" but no child elements gives an empty document, not an
                // exception.
                return new XDocument();
            }

            return new XDocument(appElement);
        }

        public ApplicationResult ParseSetApplicationConfigurationResponse(string response)
        {
            var replyElement = VerifyResponseXml(response);

            var resultAttribute = replyElement.Attribute("result");
            if (resultAttribute == null)
            {
                throw new BranenorProtocolException("result attribute missing");
            }

            // Here "error" is a valid outcome and yields a failed ApplicationResult; any other
            // value except "ok" throws.
            switch (resultAttribute.Value)
            {
                case "ok":
                    return new ApplicationResult(true);
                case "error":
                    return GetApplicationResultFromReplyXml(replyElement);
                default:
                    throw new BranenorProtocolException(
                        string.Format(CultureInfo.InvariantCulture, "result attribute has an invalid value: {0}",
                            resultAttribute.Value));
            }
        }

        public ApplicationControlResult ParseApplicationControlResponse(string response)
        {
            ThrowExceptionIfEmpty(response);
            // Invariant upper-casing makes the match case-insensitive, e.g. " ok\n" becomes "OK"
            // and returns Success.
            var trimmedAndInUpperCase = response.Trim().ToUpper(CultureInfo.InvariantCulture);

            if (string.Equals(trimmedAndInUpperCase, OK, StringComparison.Ordinal))
            {
                return ApplicationControlResult.Success;
            }

            if (trimmedAndInUpperCase.StartsWith(ErrorWithColon, StringComparison.Ordinal))
            {
                // The untrimmed response is passed on, and the code is read after the first
                // ErrorWithColon.Length characters. For example, "ERROR:7" yields "7", which maps
                // to ApplicationNotRunning.
                return GetApplicationControlErrorResult(response);
            }

            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response has invalid format: {0}", response));
        }

        public ApplicationUploadResult ParseUploadApplicationResponse(string response)
        {
            ThrowExceptionIfEmpty(response);
            var trimmedResponse = response.Trim();

            // Matching is case-insensitive here through OrdinalIgnoreCase rather than
            // upper-casing.
            if (string.Equals(trimmedResponse, OK, StringComparison.OrdinalIgnoreCase))
            {
                return ApplicationUploadResult.Success;
            }

            if (trimmedResponse.StartsWith(ErrorWithColon, StringComparison.OrdinalIgnoreCase))
            {
                return GetApplicationUploadErrorResult(response);
            }

            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response has invalid format: {0}", response));
        }

        public LicenseKeyUploadResult ParseUploadLicenseKeyResponse(string response)
        {
            ThrowExceptionIfEmpty(response);
            var trimmedResponse = response.Trim();

            // A reply of "ok" or "OK", with surrounding whitespace removed, both count as success.
            if (string.Equals(trimmedResponse, OK, StringComparison.OrdinalIgnoreCase))
            {
                return LicenseKeyUploadResult.Success;
            }

            if (trimmedResponse.StartsWith(ErrorWithColon, StringComparison.OrdinalIgnoreCase))
            {
                return GetLicenseKeyUploadErrorResult(response);
            }

            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response has invalid format: {0}", response));
        }

        /// <summary>
        /// Reads "type" and "message" from the first descendant of an error reply. A missing
        /// attribute or an unknown type throws BranenorProtocolException.
        /// </summary>
        private static ApplicationResult GetApplicationResultFromReplyXml(XElement replyElement)
        {
            // The first descendant is the first child element of the reply; its attributes carry
            // the error details.
            var applicationElement = replyElement.Descendants().FirstOrDefault();

            if (applicationElement == null)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                    "Reply element is missing child elements. {0}", replyElement));
            }

            try
            {
                var typeAttribute = applicationElement.Attribute("type");
                var textAttribute = applicationElement.Attribute("message");

                // Both attributes are required, and an empty value still passes this check.
                if (typeAttribute == null || textAttribute == null)
                {
                    throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                        "Attribute type or message element is missing. {0}", replyElement));
                }

                // An unknown type makes GetErrorType throw BranenorProtocolException, which the
                // XmlException catch below does not intercept.
                return new ApplicationResult(false, GetErrorType(typeAttribute.Value), textAttribute.Value);
            }
            catch (XmlException exception)
            {
                throw new BranenorProtocolException("Error when reading attributes type or message from reply.", exception);
            }
        }

        private static ApplicationUploadResult GetApplicationUploadErrorResult(string response)
        {
            // int.TryParse allows surrounding whitespace, so "ERROR:3\n" parses as 3 and returns
            // PackageTooLarge. A non-numeric tail fails and falls through to the exception.
            if (int.TryParse(response.Substring(ErrorWithColon.Length), out var errorCode))
            {
                switch (errorCode)
                {
                    // Code 4 is meaningful for control replies but only breaks out of the switch
                    // here, so an upload reply carrying it throws like an unknown code.
                    case ApplicationNotFound:
                        break;
                    case PackageNotValid:
                        return ApplicationUploadResult.PackageNotValid;
                    case VerificationFailed:
                        return ApplicationUploadResult.VerificationFailed;
                    case PackageTooLarge:
                        return ApplicationUploadResult.PackageTooLarge;
                    case PackageNotCompatible:
                        return ApplicationUploadResult.PackageNotCompatible;
                    case Error:
                        return ApplicationUploadResult.Error;
                }
            }

            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response contains invalid errorcode: {0}", response));
        }

        private static LicenseKeyUploadResult GetLicenseKeyUploadErrorResult(string response)
        {
            // For example, "ERROR:21" returns InvalidLicenseKey. The general error code 10 is not
            // accepted for license uploads and throws.
            if (int.TryParse(response.Substring(ErrorWithColon.Length), out var errorCode))
            {
                switch (errorCode)
                {
                    case InvalidLicenseKey:
                        return LicenseKeyUploadResult.InvalidLicenseKey;
                    case UploadFailed:
                        return LicenseKeyUploadResult.UploadFailed;
                    case ApplicationIdDoesNotMatch:
                        return LicenseKeyUploadResult.ApplicationIdDoesNotMatch;
                    case ApplicationVersionNotInSpan:
                        return LicenseKeyUploadResult.ApplicationVersionNotInSpan;
                    case BadConfiguration:
                        return LicenseKeyUploadResult.BadConfiguration;
                    case IncorrectSerialNumber:
                        return LicenseKeyUploadResult.IncorrectSerialNumber;
                }
            }

            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response contains invalid errorcode: {0}", response));
        }

        private static ApplicationControlResult GetApplicationControlErrorResult(string response)
        {
            // Accepted codes are 4, 6, 7, 8, 9 and 10; upload-only codes such as 1 or 3 throw
            // here.
            if (int.TryParse(response.Substring(ErrorWithColon.Length), out var errorCode))
            {
                switch (errorCode)
                {
                    case AnotherApplicationIsAlreadyRunning:
                        return ApplicationControlResult.AnotherApplicationIsAlreadyRunning;
                    case ApplicationAlreadyRunning:
                        return ApplicationControlResult.ApplicationAlreadyRunning;
                    case ApplicationNotFound:
                        return ApplicationControlResult.ApplicationNotFound;
                    case ApplicationNotRunning:
                        return ApplicationControlResult.ApplicationNotRunning;
                    case CouldNotStartApplication:
                        return ApplicationControlResult.CouldNotStartApplication;
                    case Error:
                        return ApplicationControlResult.Error;
                }
            }

            throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response contains invalid errorcode: {0}", response));
        }

        private static ApplicationErrorType GetErrorType(string type)
        {
            switch (type)
            {
                case BadRequest:
                    return ApplicationErrorType.BadRequest;
                case NoSuchApplication:
                    return ApplicationErrorType.NoSuchApplication;
                case Internal:
                    return ApplicationErrorType.Internal;
                default:
                    throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                        "Response contains invalid errortype: {0}", type));
            }
        }

        private static IEnumerable<CameraApplication> GetListOfInstalledApplicationsFromResponse(XElement replyElement)
        {
            var applications = new List<CameraApplication>();

            // Only direct children named "application" in lowercase are read; other elements are
            // ignored.
            foreach (var application in replyElement.Elements(ApplicationElementName))
            {
                var nameAttribute = application.Attribute("name");

                if (nameAttribute == null)
                {
                    throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                        "application element does not contain attribute \"name\": {0}", replyElement));
                }

                // An empty name value is accepted here, unlike in ParseApplication.
                applications.Add(new CameraApplication(nameAttribute.Value));
            }

            return applications;
        }

        private static IEnumerable<CameraApplicationV2> GetListOfInstalledApplicationsFromResponseV2(XElement replyElement)
        {
            var applications = new List<CameraApplicationV2>();

            foreach (var application in replyElement.Elements(ApplicationElementName))
            {
                var app = ParseApplication(application, replyElement);
                if (app != null)
                {
                    applications.Add(app);
                }
            }

            return applications;
        }

        private static CameraApplicationV2 ParseApplication(XElement app, XElement replyElement)
        {
            // V2 replies use capitalized attribute names, unlike the lowercase "name" read by the
            // V1 listing.
            const string attributeName = "Name";
            var nameAttribute = app.Attribute(attributeName);
            if (nameAttribute == null)
            {
                Log.Warn($"Cannot list application, attribute {attributeName} is missing in {replyElement}");
                return null;
            }

            // An entry whose name is empty or whitespace is skipped rather than listed with a
            // blank name.
            if (string.IsNullOrWhiteSpace(nameAttribute.Value))
            {
                Log.Warn($"Cannot list application, attribute {attributeName} is null or whitespace in {replyElement}");
                return null;
            }

            var configurationPageAttribute = app.Attribute("ConfigurationPage");
            var statusAttribute = app.Attribute("Status");
            var licenseAttribute = app.Attribute("License");
            var versionAttribute = app.Attribute("Version");
            var vendorAttribute = app.Attribute("Vendor");
            var niceNameAttribute = app.Attribute("NiceName");
            var validationResultAttribute = app.Attribute("ValidationResult");
            var applicationIdAttribute = app.Attribute("ApplicationID");
            var expirationDateAttribute = app.Attribute("LicenseExpiration-Date");

            // A missing expiration attribute leaves the date null. A present one that
            // ParseExpirationDate returns null for drops the whole entry.
            DateTime? expirationDate = null;
            if (expirationDateAttribute != null)
            {
                expirationDate = AttributeParser.ParseExpirationDate(expirationDateAttribute.Value);
                if (expirationDate == null)
                {
                    Log.Warn("Cannot list application, license expiration date is not valid:{0}", replyElement);
                    return null;
                }
            }

            var name = nameAttribute.Value;
            // Missing optional attributes become empty strings, and the status and license parsers
            // then receive an empty string.
            var configurationPage = configurationPageAttribute?.Value ?? string.Empty;
            var status = AttributeParser.ParseApplicationStatus(statusAttribute?.Value ?? string.Empty);
            var licenseStatus = AttributeParser.ParseLicenseStatus(licenseAttribute?.Value ?? string.Empty);
            var applicationId = applicationIdAttribute?.Value ?? string.Empty;
            var version = versionAttribute?.Value ?? string.Empty;
            var vendor = vendorAttribute?.Value ?? string.Empty;
            var niceName = niceNameAttribute?.Value ?? string.Empty;
            var validationResult = validationResultAttribute?.Value ?? string.Empty;

            // The arguments are positional, so their order must match the CameraApplicationV2
            // constructor.
            return new CameraApplicationV2(
                name,
                configurationPage,
                status,
                licenseStatus,
                applicationId,
                version,
                vendor,
                niceName,
                expirationDateAttribute != null ? expirationDate : (DateTime?)null,
                validationResult);
        }

        /// <summary>
        /// Blank input, malformed XML or a root other than "reply" all raise
        /// BranenorProtocolException. The XmlException is kept as the inner exception.
        /// </summary>
        private static XElement VerifyResponseXml(string response)
        {
            // The blank check runs first, so whitespace-only input is reported as empty rather
            // than as bad XML.
            ThrowExceptionIfEmpty(response);

            XDocument doc;
            try
            {
                doc = XDocument.Parse(response);
            }
            catch (XmlException exception)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response is not correct XML. {0}", response), exception);
            }

            // Element looks only at the root, and the name is case-sensitive, so a root named
            // "Reply" fails.
            var replyElement = doc.Element("reply");
            if (replyElement == null)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Response is missing reply element. {0}", response));
            }

            return replyElement;
        }

        private static void ThrowExceptionIfEmpty(string response)
        {
            // Null, empty and whitespace-only responses all count as empty.
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Response is empty");
            }
        }
    }
}
