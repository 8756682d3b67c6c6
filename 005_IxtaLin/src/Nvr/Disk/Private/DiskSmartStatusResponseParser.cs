/*
 * Parses the SMART status reply. After the null and empty checks it finds the first
 * GetDiskSmartStatusSuccess element anywhere in the document and reads the SMARTStatus flag and
 * the DiskTemp number from inside it.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Common.Xml;
using System.Linq;

namespace IxtaLin.Nvr.Disk.Private
{
    internal static class DiskSmartStatusResponseParser
    {
        public static DiskSmartStatus ParseGetDiskSmartStatusResponse(string response)
        {
            Parameter.RequiresNotNull(response);
            if (string.IsNullOrEmpty(response)) { throw new BranenorProtocolException("Empty response received."); }

            var root = ResponseParser.GetDocumentRoot(response);
            var getDiskSmartStatusSuccessElement = root.Descendants(DiskSmartStatusConstants.GetDiskSmartStatusSuccessElement).FirstOrDefault();
            if (getDiskSmartStatusSuccessElement == null) { throw new BranenorProtocolException($"Parse error. Missing GetDiskSmartStatusSuccess element."); }

            var smartStatus = getDiskSmartStatusSuccessElement.GetElementValueAsBool(DiskSmartStatusConstants.SmartStatusElement);
            // The temperature number goes straight into the int constructor parameter, which
            // DiskSmartStatus treats as degrees Celsius.
            var temp = getDiskSmartStatusSuccessElement.GetElementValueAsNumber(DiskSmartStatusConstants.DiskTempElement);

            return new DiskSmartStatus(smartStatus, temp);
        }
    }
}
