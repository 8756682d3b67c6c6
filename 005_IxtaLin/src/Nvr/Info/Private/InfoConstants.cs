/*
 * Holds the relative CGI paths of the NVR system info requests and the XML element names that
 * InfoResponseParser reads from their replies.
 */
namespace IxtaLin.Nvr.Info.Private
{
    internal class InfoConstants
    {
        public const string GetCapabilitiesCgiPath = "telvonex-cgi/nvr/system/getcapabilities.cgi";
        public const string GetSerialCgiPath = "telvonex-cgi/nvr/system/getserialnumber.cgi";
        public const string GetFirmwareVersionCgiPath = "telvonex-cgi/nvr/system/version.cgi";
        public const string GetHardwareCgiPath = "telvonex-cgi/nvr/system/gethardwareid.cgi";

        public const string SuccessElement = "GetCapabilitiesSuccess";
        public const string MaxDevicesElement = "MaxDevices";
        /// <summary>
        /// The RecordingCapacity value is stored as NvrCapabilities.StorageCapacityInMB.
        /// </summary>
        public const string RecordingCapacityElement = "RecordingCapacity";
        public const string SerialNumberElement = "SerialNumber";
        public const string FirmwareVersionElement = "FirmwareVersion";
        public const string HardwareIdElement = "HardwareID";
    }
}
