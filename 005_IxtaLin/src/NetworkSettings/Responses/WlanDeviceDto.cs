/*
 * Device entry chosen for the Wlan type, which adds nothing to the shared device fields.
 */
namespace IxtaLin.NetworkSettings.Responses
{
    public class WlanDeviceDto : BaseDeviceDto
    {
        public WlanDeviceDto(string name, string macAddress, string partOfBridge, Ipv4Dto ipv4, Ipv6Dto ipv6)
            : base(name, macAddress, partOfBridge, ipv4, ipv6)
        {
        }
    }
}
