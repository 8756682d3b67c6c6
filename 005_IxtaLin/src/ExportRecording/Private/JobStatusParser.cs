/*
 * Reads a job status XML reply into an ExportCgiResult holding a JobStatus and no error. It takes
 * the first JobStatus element anywhere in the document, requires non-empty Status and Progress
 * attributes, and maps the status text and integer progress. Malformed XML and any missing or
 * unreadable value end in a protocol exception.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using IxtaLin.Common;

namespace IxtaLin.ExportRecording.Private
{
    internal class JobStatusParser
    {
        /// <summary>DO NOT USE, ONLY PUBLIC FOR TESTING PURPOSES</summary>
        public static ExportCgiResult<JobStatus> ParseGetJobStatusResponse(string response)
        {
            try
            {
                XDocument document = XDocument.Parse(response);
                XElement element = document.Descendants(XmlNames.JobStatus).FirstOrDefault();

                if (element == null)
                {
                    throw ExceptionHelper.GetProtocolException("Invalid response. No job status was returned. Got the response {0}.", response);
                }

                string status = ParserHelper.GetAttributeValue(element, XmlNames.Status);
                string progress = ParserHelper.GetAttributeValue(element, XmlNames.Progress);

                // Both checks must pass, e.g. Status In Progress with Progress 42 gives
                // JobStatus(InProgress, 42); a failure in either, including an unknown status,
                // lands in the same exception.
                if (TryParseStatusEnum(status, out ExternalExportStatus externalExportStatus) && int.TryParse(progress, out int progressInt))
                {
                    return new ExportCgiResult<JobStatus>(new JobStatus(externalExportStatus, progressInt), null);
                }
                else
                {
                    throw new BranenorProtocolException("Received export progress was not a number.", null);
                }
            }
            catch (XmlException ex)
            {
                throw ExceptionHelper.GetProtocolException(ex, "Failed to parse get job status response: {0}", ex.Message);
            }
        }

        private static bool TryParseStatusEnum(string status, out ExternalExportStatus parsedStatus)
        {
            // Matching is exact and case-sensitive; only Done and In Progress, with its space, are
            // known.
            switch (status)
            {
                case "Done":
                    parsedStatus = ExternalExportStatus.Done;
                    return true;
                case "In Progress":
                    parsedStatus = ExternalExportStatus.InProgress;
                    return true;
                default:
                    parsedStatus = ExternalExportStatus.ParseError;
                    return false;
            }
        }
    }
}
