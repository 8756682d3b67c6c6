/*
 * One catalogue entry as sent by the API. Each element of "hardwares" is an object holding a hwId,
 * which Convert flattens. A missing id or isLatest leaves 0 or false.
 */
namespace Telvonex.Web.Firmware.Private;

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
internal class JsonFirmwareInfo {
	[JsonProperty(PropertyName = "id")]
	public int Id { get; set; }

	[JsonProperty(PropertyName = "hardwares")]
	public List<JsonHardwareInfo> Hardwares { get; set; }

	[JsonProperty(PropertyName = "version")]
	public string Version { get; set; }

	[JsonProperty(PropertyName = "path")]
	public string Path { get; set; }

	[JsonProperty(PropertyName = "track")]
	public string Track { get; set; }

	[JsonProperty(PropertyName = "hash")]
	public string Hash { get; set; }

	[JsonProperty(PropertyName = "isLatest")]
	public bool IsLatest { get; set; }

	[JsonProperty(PropertyName = "releaseNotesPath")]
	public string ReleaseNotesPath { get; set; }
}
