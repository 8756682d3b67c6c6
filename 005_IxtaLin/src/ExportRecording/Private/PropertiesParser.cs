/*
 * Reads an export properties XML reply into an ExportRecordingProperties wrapped in a result with
 * no error. The first ExportProperties element anywhere supplies the recording id, export format,
 * start and stop times, all required, and an optional estimated file size. Malformed XML is
 * rewrapped as a protocol exception.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using IxtaLin.Common;

namespace IxtaLin.ExportRecording.Private
{
    internal class PropertiesParser
    {
        /// <summary>DO NOT USE, ONLY PUBLIC FOR TESTING PURPOSES</summary>
        public static ExportCgiResult<ExportRecordingProperties> ParseExportRecordingPropertiesResponse(string response)
        {
            try
            {
                XDocument document = XDocument.Parse(response);
                XElement element = document.Descendants(XmlNames.ExportProperties).FirstOrDefault();

                if (element == null)
                {
                    throw ExceptionHelper.GetProtocolException("Invalid response. No properties was returned. Got the response {0}.", response);
                }

                // -1 stands for a size the reply did not include, while a present but non-integer
                // value throws instead.
                int estimatedFileSize = -1;
                string estimatedFileSizeString;
                if (ParserHelper.TryGetAttributeValue(element, XmlNames.EstimatedFileSize, out estimatedFileSizeString))
                {
                    // Parsing uses NumberStyles.Any and invariant culture, e.g. 2,048 reads as
                    // 2048.
                    if (!int.TryParse(estimatedFileSizeString, NumberStyles.Any, CultureInfo.InvariantCulture, out int parsedEstimatedFileSize))
                    {
                        throw ExceptionHelper.GetProtocolException($"Invalid response. Could not parse estimated file size integer. Int string: {estimatedFileSizeString}.");
                    }

                    estimatedFileSize = parsedEstimatedFileSize;
                }

                // Arguments are evaluated in order, so the first missing or unparsable required
                // attribute decides which exception is thrown.
                return new ExportCgiResult<ExportRecordingProperties>(new ExportRecordingProperties(
                    ParserHelper.GetAttributeValue(element, XmlNames.RecordingId),
                    ExportFormatConverter.Convert(ParserHelper.GetAttributeValue(element, XmlNames.ExportFormat)),
                    estimatedFileSize,
                    ParserHelper.ParseDateTime(ParserHelper.GetAttributeValue(element, XmlNames.StartTime)),
                    ParserHelper.ParseDateTime(ParserHelper.GetAttributeValue(element, XmlNames.StopTime))), null);
            }
            catch (XmlException ex)
            {
                throw ExceptionHelper.GetProtocolException(ex, "Failed to parse get properties response: {0}", ex.Message);
            }
        }
    }
}
