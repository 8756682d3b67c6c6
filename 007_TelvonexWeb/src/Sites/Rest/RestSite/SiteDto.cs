namespace Telvonex.Web.Sites.Rest.RestSite;

using Telvonex.Core.Contracts;
using Telvonex.Web.Sites.Rest.Certificate;
using Telvonex.Web.Sites.Rest.Link;
using Telvonex.Web.Sites.Rest.NonCameraDevices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// A site
/// </summary>
[JsonObject]
public class SiteDto
{
	/// <summary>
	/// Site ID.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public long Id { get; set; }

	/// <summary>
	/// Site Name
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string Name { get; set; }

	/// <summary>
	/// Site version
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public long Version { get; set; }

	/// <summary>
	/// Date for site creation.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public DateTime Created { get; set; }

	/// <summary>
	/// List of video sources in site.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public IEnumerable<VideoSourceDto> VideoSourceList { get; set; }

	/// <summary>
	/// List of non-camera devices in site.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public IEnumerable<NonCameraDeviceDto> NonCameraDeviceList { get; set; }

	/// <summary>
	/// List of certificates in site.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public IEnumerable<CertificateDto> CertificateList { get; set; }
}
