/*
 * Holds the trigger id returned after creating an external trigger, read from the JSON property
 * "triggerId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class CreateExternalTriggerResponse
	{
		public CreateExternalTriggerResponse(Guid triggerId)
		{
			this.TriggerId = triggerId;
		}

		[JsonProperty("triggerId")]
		public Guid TriggerId { get; }
	}
}
