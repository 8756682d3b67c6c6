/*
 * Holds the CGI path and XML element names shared by DiskInformationClient and
 * DiskInformationResponseParser; the element names must match the device's reply exactly, since
 * the parser looks them up by name.
 */
namespace IxtaLin.Nvr.Disk.Private
{
    internal class DiskInformationConstants
    {
        internal const string GetDiskInformationCgiString = "/telvonex-cgi/nvr/disk/getdiskinformation.cgi";
        internal const string GetDiskInformationSuccessElement = "GetDiskInformationSuccess";

        internal const string ModelElement = "HDDModel";
        internal const string SerialElement = "HDDSerial";
        internal const string PositionElement = "HDDPosition";
        internal const string CapacityElement = "HDDCapacity";
        internal const string UsedCapacityElement = "HDDUsedCapacity";
        internal const string FileSystemElement = "HDDFileSystem";
    }
}
