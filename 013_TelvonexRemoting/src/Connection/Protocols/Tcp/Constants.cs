/*
 * Holds one fixed header string used by the TCP protocol code.
 */
namespace Telvonex.Remoting.Connection.Protocols.Tcp
{
	internal static class Constants
	{
		public static readonly string NegotiateUserAgentAuthenticationHeader = "User-Agent: Telvonex.Remoting.N";
	}
}
