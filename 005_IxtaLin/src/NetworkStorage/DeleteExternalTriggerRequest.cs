/*
 * Carries the id of the external trigger to delete, written as the JSON property "triggerId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class DeleteExternalTriggerRequest
	{
		public DeleteExternalTriggerRequest(Guid triggerId)
		{
			this.TriggerId = triggerId;
		}

		[JsonProperty("triggerId")]
		public Guid TriggerId { get; }
	}
}
