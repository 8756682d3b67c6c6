/*
 * Carries the id of the push target to delete, written as the JSON property "targetId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class DeletePushTargetRequest
	{
		public DeletePushTargetRequest(Guid targetId)
		{
			this.TargetId = targetId;
		}

		[JsonProperty("targetId")]
		public Guid TargetId { get; }
	}
}
