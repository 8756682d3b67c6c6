/*
 * Represents the JSON body of an event-information query. It has two filter lists that are always
 * written, and an optional media time window and paging values. The optional values drop their
 * JSON key entirely while null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxtaLin.NetworkStorage
{
    public class GetEventInformationRequest
    {
        public GetEventInformationRequest()
        {
            // The lists have no setters, so callers add to these instances. An unfilled list is
            // written as an empty JSON array.
            Producers = new List<string>();
            EventTopics = new List<string>();
        }

        [JsonProperty("producers")]
        public IList<string> Producers { get; }

        [JsonProperty("eventTopics")]
        public IList<string> EventTopics { get; }

        [JsonProperty("mediaStartTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? StartTime { get; set; }

        [JsonProperty("mediaStopTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? StopTime { get; set; }

        [JsonProperty("startIndex", NullValueHandling = NullValueHandling.Ignore)]
        public int? StartIndex { get; set; }

        [JsonProperty("maxItems", NullValueHandling = NullValueHandling.Ignore)]
        public int? MaxItems { get; set; }
    }
}
