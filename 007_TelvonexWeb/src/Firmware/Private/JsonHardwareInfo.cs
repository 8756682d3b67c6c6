/*
 * One element of a firmware entry's "hardwares" array.
 */
namespace Telvonex.Web.Firmware.Private;

using System;
using Newtonsoft.Json;

[Serializable]
internal class JsonHardwareInfo {
	[JsonProperty(PropertyName = "hwId")]
	public string HardwareId { get; set; }
}
