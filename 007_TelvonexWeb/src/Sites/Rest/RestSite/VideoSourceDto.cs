namespace Telvonex.Web.Sites.Rest.RestSite;

using Telvonex.Core.Contracts;
using Newtonsoft.Json;

/// <summary>
/// A video source
/// </summary>
[JsonObject]
public class VideoSourceDto : SaveVideoSourceDto
{
	/// <summary>
	/// Host name
	/// </summary>
	public string HostName { get; set; }

	/// <summary>
	/// Local IP address.
	/// </summary>
	public string LocalAddress { get; set; }

	/// <summary>
	/// Local port.
	/// </summary>
	public uint? LocalPort { get; set; }

	/// <summary>
	/// External IP address.
	/// </summary>
	public string ExternalAddress { get; set; }

	/// <summary>
	/// External port.
	/// </summary>
	public uint? ExternalPort { get; set; }
}
