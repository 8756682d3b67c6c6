/*
 * Holds the id of the new push action, read from the JSON property "actionId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class CreatePushActionResponse
	{
		public CreatePushActionResponse(Guid actionId)
		{
			this.ActionId = actionId;
		}

		[JsonProperty("actionId")]
		public Guid ActionId { get; }
	}
}
