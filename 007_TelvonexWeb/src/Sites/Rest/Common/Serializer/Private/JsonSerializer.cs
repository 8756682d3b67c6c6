/*
 * Wraps Newtonsoft.Json with one settings object that both directions share. Default values are
 * omitted, dates are handled as UTC, and the custom contract resolver applies camel case and the
 * required-property rules.
 */
namespace Telvonex.Web.Sites.Rest.Common.Serializer.Private;

using Telvonex.Core.Logging;
using Newtonsoft.Json;

internal class JsonSerializer : IJsonSerializer
{
	public JsonSerializer()
	{
		this.serializerSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
		this.serializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
		this.serializerSettings.ContractResolver = new CustomContractResolver();
	}

	public string SerializeObject(object value)
	{
		return JsonConvert.SerializeObject(value, this.serializerSettings);
	}

	public bool TryDeserializeObject<T>(string json, out T obj)
	{
		try
		{
			obj = DeserializeObject<T>(json);
			return true;
		}
		catch (JsonException e)
		{
			// The full JSON text goes into the log. The failure is reported through the false
			// return, not an exception.
			Log.Warn($"Failed to parse response {json}. Error {e}.");
			obj = default;
			return false;
		}
	}

	private T DeserializeObject<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, this.serializerSettings);
	}

	private readonly JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
}
