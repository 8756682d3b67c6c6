using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IxtaLin.Common;

namespace IxtaLin.ExportRecording.Private
{
    internal class ExternalExportParser
    {
        /// <summary>
        /// Example JobId response: <ExportToExternal ErrorCode="ERROR_NONE" JobId="e0b3665f-000f-0000-b95e-fd0d56e03dba:0"/>
        /// </summary>
        /// <exception cref="BranenorProtocolException">If the protocol between the library and the device is out of sync.</exception>
        public static ExportCgiResult<string> ParseExportRecordingExternalJobIdResponse(string response)
        {
            try
            {
                // Only the first matching element is read; any further ones are ignored.
                var element =
                    XDocument.Parse(response).Descendants(XmlNames.ExportToExternal).FirstOrDefault();
                if (element == null)
                    throw ExceptionHelper.GetProtocolException(
                        "Invalid response. No job id was returned. Got the response {0}.", response);

                // An ErrorCode other than ERROR_NONE means the device started no job; its code is
                // returned as the error's message. A missing JobId attribute is left to the helper.
                if (ParserHelper.TryGetAttributeValue(element, XmlNames.ErrorCode, out string errorCode) && errorCode != "ERROR_NONE")
                    return new ExportCgiResult<string>(null, new ExportError(ExportErrorCode.ErrorWhileProcessing, errorCode));

                return new ExportCgiResult<string>(
                    ParserHelper.GetAttributeValue(element, XmlNames.JobId), null);
            }
            catch (XmlException e)
            {
                // Malformed XML is rethrown as a protocol exception.
                throw ExceptionHelper.GetProtocolException(e, "Failed to parse external export recordings response: {0}", e.Message);
            }
        }
    }
}
