/*
 * Read-only description of one network device: name, type, MAC address and wired, IPv4 and IPv6
 * details, all set through the constructor. The JSON attributes bind the "type", "IPv4" and "IPv6"
 * keys to these properties.
 */
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
	public class DeviceDto
	{
		public DeviceDto(
			string name,
			NetworkInterfaceDeviceType deviceType,
			string macAddress,
			WiredDto wired,
			Ipv4Dto ipv4,
			Ipv6Dto ipv6)
		{
			Name = name;
			DeviceType = deviceType;
			MacAddress = macAddress;
			Wired = wired;
			Ipv4 = ipv4;
			Ipv6 = ipv6;
		}

		public string Name { get; }

		[JsonProperty("type")]
		public NetworkInterfaceDeviceType DeviceType { get; }

		public string MacAddress { get; }

		public WiredDto Wired { get; }

		[JsonProperty("IPv4")]
		public Ipv4Dto Ipv4 { get; }

		[JsonProperty("IPv6")]
		public Ipv6Dto Ipv6 { get; }
	}
}
