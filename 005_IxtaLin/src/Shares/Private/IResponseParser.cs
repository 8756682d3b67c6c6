using System.Collections.Generic;

namespace IxtaLin.Shares.Private
{
	/// <summary>
	/// The test call returns a job id that is then polled through job.cgi.
	/// </summary>
	internal interface IResponseParser
	{
		/// <returns>Returns the job id.</returns>
		int ParseTestNetworkShareCommand(string response);

		/// <summary>
		/// Gets the job-progress result.
		/// </summary>
		/// <param name="response">BRANENOR response.</param>
		/// <param name="jobId">Job id</param>
		NetworkShareJobResult ParseGetJobProgressCommand(string response, int jobId);

		IEnumerable<NetworkShare> ParseListNetworkSharesCommand(string response);

		/// <returns>The id of a added share.</returns>
		string ParseAddNetworkShareCommand(string response);

		/// <summary>
		/// The shareId is passed in so the parser can return it.
		/// </summary>
		string ParseModifyNetworkShareCommand(string response, string shareId);

		string ParseRemoveNetworkShareCommand(string response, string shareId);

		string ParseBindNetworkShareCommand(string response);

		void ParseUnbindNetworkShareCommand(string response);
	}
}
