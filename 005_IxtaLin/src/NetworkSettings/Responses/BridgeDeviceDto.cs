/*
 * Concrete device DTO for bridges; it adds nothing and forwards every constructor argument to
 * BaseDeviceDto.
 */
namespace IxtaLin.NetworkSettings.Responses
{
    public class BridgeDeviceDto : BaseDeviceDto
    {
        public BridgeDeviceDto(string name, string macAddress, string partOfBridge, Ipv4Dto ipv4, Ipv6Dto ipv6)
            : base(name, macAddress, partOfBridge, ipv4, ipv6)
        {
        }
    }
}
