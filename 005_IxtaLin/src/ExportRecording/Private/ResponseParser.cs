/*
 * Checks an export-related XML reply for an error before handing it to the matching specific
 * parser. Each public method names its operation's success element; TryGetResponseError returns
 * null when the reply holds that element without an embedded GeneralError, and the specific parser
 * then parses the same text again. Otherwise the method returns a result with no data and the
 * parsed ExportError, while malformed or unrecognized replies end in a protocol exception.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Telvonex.Core.Logging;
using IxtaLin.Common;

namespace IxtaLin.ExportRecording.Private
{
    internal class ResponseParser : IResponseParser
    {
        private const string ErrorMessageExport = "Failed to parse export recording properties: Empty response";
        private const string ErrorMessageExternalExport = "Failed to parse export to external job id: Empty response";
        private const string ErrorMessageGetJobStatus = "Failed to parse job status: Empty response";

        public ExportCgiResult<ExportRecordingProperties> ParseExportRecordingPropertiesResponse(string response)
        {
            ExportError exportError = TryGetResponseError(response, ErrorMessageExport, XmlNames.PropertiesSuccess.LocalName);
            if (exportError == null)
            {
                return PropertiesParser.ParseExportRecordingPropertiesResponse(response);
            }
            return new ExportCgiResult<ExportRecordingProperties>(null, exportError);
        }
        
        public ExportCgiResult<string> ParseExportRecordingExternalJobIdResponse(string response)
        {
            ExportError exportError = TryGetResponseError(response, ErrorMessageExternalExport, XmlNames.ExportToExternalSuccess.LocalName);
            if (exportError == null)
            {
                return ExternalExportParser.ParseExportRecordingExternalJobIdResponse(response);
            }
            return new ExportCgiResult<string>(null, exportError);
        }
        
        public ExportCgiResult<JobStatus> ParseGetJobStatusResponse(string response)
        {
            ExportError exportError = TryGetResponseError(response, ErrorMessageGetJobStatus, XmlNames.GetJobStatusSuccess.LocalName);
            if (exportError == null)
            {
                return JobStatusParser.ParseGetJobStatusResponse(response);
            }
            return new ExportCgiResult<JobStatus>(null, exportError);
        }

        private static ExportError TryGetResponseError(string response, string errorMessage, string xmlName)
        {
            // Blank or whitespace input is handed to ExceptionHelper.ThrowProtocolException with
            // the operation's own message before any XML parsing.
            if (String.IsNullOrWhiteSpace(response))
            {
                ExceptionHelper.ThrowProtocolException(errorMessage);
            }

            try
            {
                XDocument document = XDocument.Parse(response);
                // Elements are matched by local name only, so a success element in any XML
                // namespace is found.
                XElement element = document.Descendants()
                    .FirstOrDefault(x => x.Name.LocalName == xmlName);

                if (element != null)
                {
                    XElement exportSuccessElement = element.Descendants().FirstOrDefault(x => x.Name.LocalName == XmlNames.ErrorElement.LocalName);
                    // A success element without a GeneralError beneath it means success, signalled
                    // by null.
                    if (exportSuccessElement == null)
                    {
                        return null;
                    }

                    Log.Debug("Failure getting status of existing export job.");

                    return ParseErrorElement(exportSuccessElement);
                }

                // Without the success element, a GeneralError anywhere in the document still
                // yields an error result; with neither, the reply is rejected.
                XElement generalErrorElement = document.Descendants().FirstOrDefault(x => x.Name.LocalName == XmlNames.ErrorElement.LocalName);
                if (generalErrorElement != null)
                {
                    return ParseErrorElement(generalErrorElement);
                }
                
                // This protocol exception is not an XmlException, so it leaves the catch below
                // unchanged.
                throw ExceptionHelper.GetProtocolException("Response did not contain expected data. Response: {0}", document);
            }
            catch (XmlException ex)
            {
                throw ExceptionHelper.GetProtocolException(ex, "Invalid response: {0}, {1}", response, ex.Message);
            }
        }

        private static ExportError ParseErrorElement(XElement errorElement)
        {
            string errorCode = errorElement.Element(XmlNames.ErrorCode)?.Value;
            string errorDescription = errorElement.Element(XmlNames.ErrorDescription)?.Value;

            // ErrorCode and ErrorDescription are looked up by exact name in no namespace; the code
            // must be an integer defined in ExportErrorCode, so a missing or undefined code throws
            // rather than returning an error.
            if (Int32.TryParse(errorCode, out int value) && Enum.IsDefined(typeof(ExportErrorCode), value))
            {
                return new ExportError((ExportErrorCode)value, errorDescription);
            }
            throw ExceptionHelper.GetProtocolException("Unknown error code: {0}. Description: {1}", errorCode, errorDescription);
        }
    }
}
