namespace Telvonex.Web.Sites.Rest.RestSite;

using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Newtonsoft.Json;

/// <summary>
/// A site list.
/// </summary>
[JsonObject]
public class SiteListDto
{
	/// <summary>
	/// List of available sites.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public IEnumerable<AvailableSiteDto> SiteList { get; set; }
}
