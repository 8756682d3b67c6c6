/*
 * Holds the CGI path, API version, method names and server-source strings that NtpClient sends and
 * matches. The source strings are compared exactly, so "DHCP" must keep its case.
 */
namespace IxtaLin.Ntp.Private
{
	internal class NtpApi
	{
		internal const string CgiPath = "/telvonex-cgi/ntp.cgi";
		internal const string ApiVersion = "1.0";

		internal const string GetNtpInfo = "getNTPInfo";
		internal const string SetNtpClientConfiguration = "setNTPClientConfiguration";

		internal const string ServersSourceStatic = "static";
		internal const string ServersSourceDhcp = "DHCP";
	}
}
