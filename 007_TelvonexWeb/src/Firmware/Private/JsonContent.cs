/*
 * Top-level catalogue response; only its "content" array is mapped.
 */
namespace Telvonex.Web.Firmware.Private;

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
internal class JsonContent {
	[JsonProperty(PropertyName = "content")]
	public List<JsonFirmwareInfo> Content { get; set; }
}
