namespace Telvonex.Web.Sites.Rest.Link;

using Telvonex.Core.Contracts;
using Newtonsoft.Json;

/// <summary>
/// A link between a video source and a non-camera device. Both serial numbers are required keys,
/// but their values may be null.
/// </summary>
[JsonObject]
public class LinkDto
{
	/// <summary>
	/// The type of link association.
	/// </summary>
	[JsonProperty(PropertyName = "Type", Required = Required.Always)]
	public string LinkType { get; set; }

	/// <summary>
	/// Link information.
	/// </summary> 
	public string Info { get; set; }

	/// <summary>
	/// The video source serial number if one exists.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string VideoSourceSerialNumber { get; set; }

	/// <summary>
	/// The non-camera device serial number if one exists.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string NonCameraDeviceSerialNumber { get; set; }
}
