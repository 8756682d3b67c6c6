/*
 * Error body of a failed catalogue request. Every field is a string, and all of them except
 * Timestamp end up in the warning log.
 */
namespace Telvonex.Web.Firmware.Private;

using System;
using Newtonsoft.Json;

[Serializable]
internal class JsonErrorContent {
	[JsonProperty(PropertyName = "timestamp")]
	public string Timestamp { get; set; }

	[JsonProperty(PropertyName = "status")]
	public string Status { get; set; }

	[JsonProperty(PropertyName = "error")]
	public string Error { get; set; }

	[JsonProperty(PropertyName = "exception")]
	public string Exception { get; set; }

	[JsonProperty(PropertyName = "message")]
	public string Message { get; set; }

	[JsonProperty(PropertyName = "path")]
	public string Path { get; set; }
}
