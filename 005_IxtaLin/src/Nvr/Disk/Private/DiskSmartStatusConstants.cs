/*
 * CGI path and XML element names used by the SMART status client and parser; the names must match
 * the device's reply exactly.
 */
namespace IxtaLin.Nvr.Disk.Private
{
    internal class DiskSmartStatusConstants
    {
        public const string GetDiskSmartStatusCgiString = "/telvonex-cgi/nvr/disk/getdisksmartstatus.cgi";
        public const string GetDiskSmartStatusSuccessElement = "GetDiskSmartStatusSuccess";

        public const string SmartStatusElement = "SMARTStatus";
        public const string DiskTempElement = "DiskTemp";
        public const string TrueValue = "true";
    }
}
