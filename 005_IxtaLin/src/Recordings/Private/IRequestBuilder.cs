/*
 * Each method turns its arguments into the query parameters for one recording or disk request and
 * returns them as a name-value collection.
 */
using System.Collections.Specialized;

namespace IxtaLin.Recordings.Private
{
	internal interface IRequestBuilder
	{
		NameValueCollection MakeListAllEventIdsRequest(string diskId);

		NameValueCollection MakeListRecordingsRequest(SearchOptions searchOptions);

		NameValueCollection MakeListActiveRecordingsRequest();

		NameValueCollection MakeListRecordingRequest(string recordingId);

		NameValueCollection MakeDiskIdRequest(string diskId);
	}
}
