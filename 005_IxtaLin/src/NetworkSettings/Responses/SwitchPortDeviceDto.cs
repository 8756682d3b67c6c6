/*
 * Device entry chosen for the SwitchPort type, adding link state and switch port details to the
 * fields passed to BaseDeviceDto.
 */
namespace IxtaLin.NetworkSettings.Responses
{
    public class SwitchPortDeviceDto : BaseDeviceDto
    {
        public SwitchPortDeviceDto(string name, string macAddress, string partOfBridge, bool link, Ipv4Dto ipv4, Ipv6Dto ipv6, SwitchPortDto switchPort)
            : base(name, macAddress, partOfBridge, ipv4, ipv6)
        {
            Link = link;
            SwitchPort = switchPort;
        }

        public bool Link { get; }

        public SwitchPortDto SwitchPort { get; }
    }
}
