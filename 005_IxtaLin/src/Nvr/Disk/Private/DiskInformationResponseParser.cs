/*
 * Parses the disk-information CGI reply into a DiskInformation. It rejects null or empty input,
 * finds the success element, and reads each field from that element through one small helper per
 * field. Position is mapped from text to the DiskPosition enum and the two capacities are
 * converted to uint, while model, serial and file system pass through as strings.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Common.Xml;
using System.Linq;
using System.Xml.Linq;

namespace IxtaLin.Nvr.Disk.Private
{
    internal class DiskInformationResponseParser
    {

        public static DiskInformation ParseGetDiskInformationResponse(string response)
        {
            Parameter.RequiresNotNull(response);

            // RequiresNotNull already handles null, so this catches only the empty string and
            // reports it as a protocol error.
            if (string.IsNullOrEmpty(response)) { throw new BranenorProtocolException("Empty response received."); }

            var root = ResponseParser.GetDocumentRoot(response);
            // The success element is searched among all descendants and the first match wins, so
            // it need not be the root itself; every field below is read from inside it, not from
            // the root.
            var getDiskInformationSuccessElement = root.Descendants(DiskInformationConstants.GetDiskInformationSuccessElement).FirstOrDefault();
            if(getDiskInformationSuccessElement == null) { throw new BranenorProtocolException($"Parse error. Missing {DiskInformationConstants.GetDiskInformationSuccessElement}"); }

            return new DiskInformation(
                ParseModel(getDiskInformationSuccessElement),
                ParseSerial(getDiskInformationSuccessElement),
                ParseDiskPosition(getDiskInformationSuccessElement),
                ParseTotalCapacity(getDiskInformationSuccessElement),
                ParseUsedCapacity(getDiskInformationSuccessElement),
                ParseFileSystem(getDiskInformationSuccessElement)
                );
        }

        private static string ParseModel(XElement getDiskInformationSuccessElement)
        {
            return getDiskInformationSuccessElement.GetElementValueAsString(DiskInformationConstants.ModelElement);
        }

        private static string ParseSerial(XElement getDiskInformationSuccessElement)
        {
            return getDiskInformationSuccessElement.GetElementValueAsString(DiskInformationConstants.SerialElement);
        }

        private static DiskPosition ParseDiskPosition(XElement getDiskInformationSuccessElement)
        {
            var text = getDiskInformationSuccessElement.GetElementValueAsString(DiskInformationConstants.PositionElement);
            // Matching is exact and case-sensitive: "internal" maps to Internal, while "Internal"
            // or any other text falls to Unknown instead of throwing.
            switch (text)
            {
                case "internal":
                    return DiskPosition.Internal;

                case "external":
                    return DiskPosition.External;

                default:
                    return DiskPosition.Unknown;
            }
        }

        private static uint ParseTotalCapacity(XElement getDiskInformationSuccessElement)
        {
            var value = getDiskInformationSuccessElement.GetElementValueAsNumber(DiskInformationConstants.CapacityElement);
            // The number read from HDDCapacity is cast to uint to fit the DiskInformation
            // constructor; the unit is whatever the device reports.
            return (uint)value;
        }

        private static uint ParseUsedCapacity(XElement getDiskInformationSuccessElement)
        {
            var value = getDiskInformationSuccessElement.GetElementValueAsNumber(DiskInformationConstants.UsedCapacityElement);
            return (uint)value;
        }

        private static string ParseFileSystem(XElement getDiskInformationSuccessElement)
        {
            return getDiskInformationSuccessElement.GetElementValueAsString(DiskInformationConstants.FileSystemElement);
        }
    }
}
