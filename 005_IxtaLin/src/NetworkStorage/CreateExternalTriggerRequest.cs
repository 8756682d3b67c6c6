/*
 * Builds the body for creating an external trigger. Both values are optional, and a null value
 * leaves its property out of the JSON entirely instead of sending null.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class CreateExternalTriggerRequest
	{
		public CreateExternalTriggerRequest(string description = null, bool? enabled = null)
		{
			this.Description = description;
			this.Enabled = enabled;
		}

		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; }

		[JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Enabled { get; }
	}
}
