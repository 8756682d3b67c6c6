/*
 * Builds a filtered, paged query for media information by producer and time interval. The optional
 * interval and paging values are omitted from the JSON when null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetMediaInformationRequest
	{
		public GetMediaInformationRequest(IReadOnlyList<string> mediaProducers = null, DateTime? intervalStartTime = null,
			DateTime? intervalEndTime = null, int? startIndex = null, int? maxItems = null)
		{
			this.MediaProducers = mediaProducers;
			this.IntervalStartTime = intervalStartTime;
			this.IntervalEndTime = intervalEndTime;
			this.StartIndex = startIndex;
			this.MaxItems = maxItems;
		}

		/// <summary>
		/// Unlike the other properties, and unlike the producer list in the event request,
		/// mediaProducers has no null handling. Its default null is therefore sent as JSON null
		/// instead of being left out.
		/// </summary>
		[JsonProperty("mediaProducers")]
		public IReadOnlyList<string> MediaProducers { get; }

		[JsonProperty("intervalStartTime", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? IntervalStartTime { get; }

		[JsonProperty("intervalEndTime", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? IntervalEndTime { get; }

		[JsonProperty("startIndex", NullValueHandling = NullValueHandling.Ignore)]
		public int? StartIndex { get; }

		[JsonProperty("maxItems", NullValueHandling = NullValueHandling.Ignore)]
		public int? MaxItems { get; }
	}
}
