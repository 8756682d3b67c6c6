/*
 * Fallback device entry that BaseDeviceDtoConverter picks when "type" is missing, unmappable or
 * unhandled; Type keeps the reported type value.
 */
namespace IxtaLin.NetworkSettings.Responses
{
    public class UnknownDeviceDto : BaseDeviceDto
    {
        public UnknownDeviceDto(string name, string macAddress, string partOfBridge, string type, Ipv4Dto ipv4, Ipv6Dto ipv6)
            : base(name, macAddress, partOfBridge, ipv4, ipv6)
        {
            Type = type;
        }
        
        public string Type { get; }
    }
}
