/*
 * Builds the body for creating a push target. Description and destination are both optional, and
 * either one is left out of the JSON when null.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class CreatePushTargetRequest
	{
		public CreatePushTargetRequest(string description = null, string destination = null)
		{
			this.Description = description;
			this.Destination = destination;
		}

		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; }

		[JsonProperty("destination", NullValueHandling = NullValueHandling.Ignore)]
		public string Destination { get; }
	}
}
