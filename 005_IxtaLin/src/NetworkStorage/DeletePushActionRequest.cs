/*
 * Carries the id of the push action to delete, written as the JSON property "actionId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class DeletePushActionRequest
	{
		public DeletePushActionRequest(Guid actionId)
		{
			this.ActionId = actionId;
		}

		[JsonProperty("actionId")]
		public Guid ActionId { get; }
	}
}
