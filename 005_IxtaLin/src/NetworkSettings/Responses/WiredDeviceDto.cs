/*
 * Device entry chosen for the Wired type, adding the wired link details to the shared device
 * fields.
 */
namespace IxtaLin.NetworkSettings.Responses
{
    public class WiredDeviceDto : BaseDeviceDto
    {
        public WiredDeviceDto(string name, string macAddress, string partOfBridge, Ipv4Dto ipv4, Ipv6Dto ipv6, WiredDto wired)
            : base(name, macAddress, partOfBridge, ipv4, ipv6)
        {
            Wired = wired;
        }

        public WiredDto Wired { get; }
    }
}
