/*
 * Extracts NVR system info from reply XML. Each method loads the document root through
 * ResponseParser and reads one or two elements named in InfoConstants.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Common.Xml;

namespace IxtaLin.Nvr.Info.Private
{
    static class InfoResponseParser
    {
        public static NvrCapabilities ParseGetCapabilitiesResponse(string response)
        {
            // A null reply fails this parameter check. A blank one passes it and is turned into
            // the BranenorProtocolException below.
            Parameter.RequiresNotNull(response, nameof(response));

            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            var docRoot = ResponseParser.GetDocumentRoot(response);
            
            // MaxDevices and RecordingCapacity are read as numbers and become the two
            // NvrCapabilities values, in that order.
            return new NvrCapabilities(ResponseParser.GetElementValueAsNumber(docRoot, InfoConstants.MaxDevicesElement),
                ResponseParser.GetElementValueAsNumber(docRoot, InfoConstants.RecordingCapacityElement));
        }

        public static string ParseGetHardwareIdResponse(string response)
        {
            return ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), InfoConstants.HardwareIdElement);
        }

        public static string ParseGetFirmwareVersionResponse(string response)
        {
            // Double quotes are removed from the version text, so a value written as "abc" with
            // quotes becomes abc.
            return ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), InfoConstants.FirmwareVersionElement).Replace("\"", string.Empty);
        }

        public static string ParseGetSerialResponse(string response)
        {
            return ResponseParser.GetElementValueAsString(ResponseParser.GetDocumentRoot(response), InfoConstants.SerialNumberElement);
        }
    }
}
