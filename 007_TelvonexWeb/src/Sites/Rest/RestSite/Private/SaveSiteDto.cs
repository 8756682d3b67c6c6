/*
 * Request body for creating a site. It holds only the name, which is set once.
 */
namespace Telvonex.Web.Sites.Rest.RestSite.Private;

using Telvonex.Core.Contracts;
using Newtonsoft.Json;

internal class SaveSiteDto
{
	public SaveSiteDto(string name)
	{
		Name = name;
	}

	[JsonProperty(Required = Required.Always)]
	public string Name
	{
		get;
	}
}
