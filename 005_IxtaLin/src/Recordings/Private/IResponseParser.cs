using System.Collections.Generic;

namespace IxtaLin.Recordings.Private
{
	/// <summary>
	/// Turns raw XML responses from the device into model objects.
	/// </summary>
	internal interface IResponseParser
	{
		/// <param name="response">The xml response from eventids.cgi</param>
		IEnumerable<string> ParseListEventIdsCommand(string response);

		/// <param name="response">The xml response from Recordings.cgi</param>
		IEnumerable<BranenorRecording> ParseListRecordingsCommand(string response);

		/// <summary>
		/// Throws when the response is an error reply; returns quietly otherwise.
		/// </summary>
		void ValidateCommandResponse(BranenorDevice device, string response);

		/// <param name="xml">The Xml response from disks/list.cgi</param>
		IReadOnlyList<LocalStorageDisk> ParseDisksXml(string xml);

		/// <param name="xml">The Xml response from disks/list.cgi?listentity=recordings</param>
		IReadOnlyList<LocalStorageRecording> ParseRecordingsXml(string xml);
	}
}
