/*
 * Carries the id of the external trigger to deactivate, written as the JSON property "triggerId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class DeactivateExternalTriggerRequest
	{
		public DeactivateExternalTriggerRequest(Guid triggerId)
		{
			this.TriggerId = triggerId;
		}

		[JsonProperty("triggerId")]
		public Guid TriggerId { get; }
	}
}
