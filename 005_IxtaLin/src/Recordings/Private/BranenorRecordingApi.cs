/*
 * CGI paths, query parameter names and fixed values for stopping, removing and listing recordings
 * and for listing local storage disks. Every member is a compile-time constant.
 */
using JetBrains.Annotations;


// ReSharper disable InconsistentNaming

namespace IxtaLin.Recordings.Private
{
	internal static class BranenorRecordingApi
	{
		internal const string StopCgiPath   = "telvonex-cgi/record/stop.cgi";
		internal const string DeleteCgiPath = "telvonex-cgi/record/remove.cgi";

		internal const string ListRecordingCgiPath      = "telvonex-cgi/record/list.cgi";
		internal const string ListLocalStorageDisksCgiPath = "telvonex-cgi/disks/list.cgi";

		internal const string RecordingIdParameter = "recordingid";
		internal const string AllRecordings = "all";

		internal const string RecordingAfterTimeParameter  = "aftertime";
		internal const string RecordingBeforeTimeParameter = "beforetime";
		/// <summary>
		/// Sent with "yes" so listed times are the actual recording start and stop times.
		/// </summary>
		internal const string UseActualTimes = "useactualtimes";
		internal const string NoValue = "no";
		/// <summary>
		/// T and Z are not .NET custom format specifiers, so they are written literally. The
		/// pattern converts nothing to UTC, so the Z is only accurate if the formatted value is
		/// already UTC.
		/// </summary>
		internal const string RecordingDateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";

		/// <summary>
		/// Paging and sort parameters: a cap on the result count, the result number to start at,
		/// and ascending or descending order.
		/// </summary>
		internal const string MaxNumberOfResultsParameter = "maxnumberofresults";
		internal const string StartAtResultNumberParameter = "startatresultnumber";
		internal const string SortOrderParameter = "sortorder";
		internal const string SortOrderAscending = "ascending";
		internal const string SortOrderDescending = "descending";

		internal const string Source = "source";
		internal const string DiskId = "diskid";
		internal const string StartTime = "starttime";
		internal const string EventId = "eventid";

		internal const string ListEntityParameter = "listentity";
		internal const string ListEntityEventId = "eventid";
	}
}
