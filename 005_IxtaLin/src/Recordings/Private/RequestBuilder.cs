/*
 * Builds the query parameter collections that the recording client sends to the device's recording
 * and disk CGI endpoints. Each method returns a new NameValueCollection, so callers may add to it
 * without affecting other requests; the contents depend only on the arguments, the search options
 * and the current clock.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace IxtaLin.Recordings.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        public NameValueCollection MakeListAllEventIdsRequest(string diskId)
        {
            var request = new NameValueCollection
            {
                { "listentity", "eventid" },
                { "recordingid", "all" }
            };

            // A null disk id leaves diskid out, so the listing is not limited to one disk.
            if (diskId != null)
            {
                request.Add("diskid", diskId);
            }

            return request;
        }

        public NameValueCollection MakeListRecordingsRequest(SearchOptions searchOptions)
        {
            Parameter.RequiresNotNull(searchOptions, nameof(searchOptions));

            var request = new NameValueCollection();

            // DateTime.MinValue counts as no start bound; the value is written in its own clock
            // time followed by a literal Z, with no conversion to UTC.
            if (searchOptions.StartInterval != null && searchOptions.StartInterval != DateTime.MinValue)
            {
                var aftertime = searchOptions.StartInterval.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", DateTimeFormatInfo.InvariantInfo);
                request.Add("aftertime", aftertime);
            }

            // DateTime.MaxValue likewise counts as no end bound.
            if (searchOptions.EndInterval != null && searchOptions.EndInterval != DateTime.MaxValue)
            {
                var beforetime = searchOptions.EndInterval.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", DateTimeFormatInfo.InvariantInfo);
                request.Add("beforetime", beforetime);
            }

            // Search based on time or recording id, not both
            if (request.Keys.Count == 0)
            {
                // At this point the collection can hold only aftertime or beforetime, so an empty
                // one means no time bound was given, and every recording is asked for instead.
                request.Add("recordingid", "all");
            }
            else
            {
                // If the start time or end time is specified, it could be that the start time or end time reported
                // in the result don't match the actual recording start/stop time. By adding this parameter
                // to the query, the result always contain the actual recording start/stop time instead.
                request.Add("useactualtimes", "yes");
            }

            // A negative limit is dropped, so -1 sends no maxnumberofresults at all.
            if (searchOptions.MaxNumberOfResults != null && searchOptions.MaxNumberOfResults >= 0)
            {
                request.Add("maxnumberofresults", searchOptions.MaxNumberOfResults.Value.ToString(NumberFormatInfo.InvariantInfo));
            }

            if (searchOptions.StartAtResultNumber != null)
            {
                request.Add("startatresultnumber", searchOptions.StartAtResultNumber.Value.ToString(NumberFormatInfo.InvariantInfo));
            }

            if (searchOptions.DiskId != null)
            {
                request.Add("diskid", searchOptions.DiskId);
            }

            if (searchOptions.IsSortOrderAscending != null)
            {
                var order = searchOptions.IsSortOrderAscending.Value ? "ascending" : "descending";
                request.Add("sortorder", order);
            }

            // An empty source is dropped like a null one, while an empty EventId would still be
            // sent.
            if (!String.IsNullOrEmpty(searchOptions.Source))
            {
                request.Add("source", searchOptions.Source);
            }

            if (searchOptions.EventId != null)
            {
                request.Add("eventid", searchOptions.EventId);
            }

            return request;
        }

        public NameValueCollection MakeListActiveRecordingsRequest()
        {
            // Each call stamps the current moment, so two calls a second apart produce different
            // starttime values.
            var request = new NameValueCollection();

            // UTC time is mandatory to be able to filter on the start time.
            var starttime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", DateTimeFormatInfo.InvariantInfo);
            request.Add("starttime", starttime);

            return request;
        }

        /// <summary>
        /// recordingId is added as given, including null or "all"; the stop, remove and
        /// single-recording lookups all build their requests here.
        /// </summary>
        public NameValueCollection MakeListRecordingRequest(string recordingId)
        {
            return new NameValueCollection
            {
                { "recordingid", recordingId }
            };
        }

        public NameValueCollection MakeDiskIdRequest(string diskId)
        {
            return new NameValueCollection
            {
                { "diskid", diskId }
            };
        }
    }
}
