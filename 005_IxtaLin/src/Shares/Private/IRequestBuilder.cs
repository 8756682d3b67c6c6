/*
 * Builds the query parameters for each network share request. Test, add and modify take the same
 * share fields, and modify also needs the share id. Bind has an autoMount flag that defaults to
 * false.
 */
using System.Collections.Specialized;

namespace IxtaLin.Shares.Private
{
	internal interface IRequestBuilder
	{
		NameValueCollection MakeListNetworkSharesRequest();

		NameValueCollection MakeGetJobProgressRequest(int jobId);

		NameValueCollection MakeNetworkShareRequest(string niceName, string address, string shareName, string userName,
			string password);

		NameValueCollection MakeAddNetworkShareRequest(string niceName, string address, string shareName, string userName,
			string password);

		NameValueCollection MakeModifyNetworkShareRequest(string shareId, string niceName, string address, string shareName,
			string userName, string password);

		NameValueCollection MakeBindNetworkShareRequest(string shareId, bool autoMount = false);

		NameValueCollection MakeUnbindNetworkShareRequest(string shareId);

		NameValueCollection MakeRemoveShareRequest(string shareId);
	}
}
