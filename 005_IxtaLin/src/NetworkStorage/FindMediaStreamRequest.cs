/*
 * Builds a lookup for one media item's stream, optionally bounded by start and stop times.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class FindMediaStreamRequest
	{
		public FindMediaStreamRequest(int mediaId, DateTime? startTime = null, DateTime? stopTime = null)
		{
			this.MediaId = mediaId;
			this.StartTime = startTime;
			this.StopTime = stopTime;
		}

		[JsonProperty("mediaId")]
		public int MediaId { get; }

		/// <summary>
		/// The C# names differ from the JSON keys: StartTime is written as "mediaStartTime". A null
		/// bound is left out rather than sent as null.
		/// </summary>
		[JsonProperty("mediaStartTime", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? StartTime { get; }

		[JsonProperty("mediaStopTime", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? StopTime { get; }
	}
}
