/*
 * Holds the id of the new push target, read from the JSON property "targetId".
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class CreatePushTargetResponse
	{
		public CreatePushTargetResponse(Guid targetId)
		{
			this.TargetId = targetId;
		}

		[JsonProperty("targetId")]
		public Guid TargetId { get; }
	}
}
