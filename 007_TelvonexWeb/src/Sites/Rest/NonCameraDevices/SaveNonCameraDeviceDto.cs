namespace Telvonex.Web.Sites.Rest.NonCameraDevices;

using Telvonex.Core.Contracts;
using Newtonsoft.Json;

/// <summary>
/// A non-camera device.
/// </summary>
[JsonObject]
public class SaveNonCameraDeviceDto
{
	/// <summary>
	/// Serial number
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string SerialNumber { get; set; }

	/// <summary>
	/// Product address
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string ProductAddress { get; set; }

	/// <summary>
	/// Http port.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public uint HttpPort { get; set; }

	/// <summary>
	/// Https port.
	/// </summary>
	public uint? HttpsPort { get; set; }

	/// <summary>
	/// Device type.
	/// </summary>
	[JsonProperty(PropertyName = "Type", Required = Required.Always)]
	public string DeviceType { get; set; }

	/// <summary>
	/// Device name.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string Name { get; set; }
}
