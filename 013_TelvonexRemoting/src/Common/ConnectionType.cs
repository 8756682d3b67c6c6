namespace Telvonex.Remoting.Common
{
	public enum ConnectionType
	{
		/// <summary>
		/// Aliases below reuse values 1 and 2, so a switch cannot list both names as cases.
		/// </summary>
		Normal = 0,
		MobileSyncGet = 1,
		MobileSyncPost = 2,
		// the names the HTTP request-response path gives the mobile GET and POST
		NegotiateUserAgentStreamRead = MobileSyncGet,
		NegotiateUserAgentStreamWrite = MobileSyncPost,
	}
}
