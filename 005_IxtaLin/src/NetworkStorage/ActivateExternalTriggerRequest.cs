/*
 * Carries the id of the external trigger to activate, written as the JSON property "triggerId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class ActivateExternalTriggerRequest
	{
		public ActivateExternalTriggerRequest(Guid triggerId)
		{
			this.TriggerId = triggerId;
		}

		[JsonProperty("triggerId")]
		public Guid TriggerId { get; }
	}
}
