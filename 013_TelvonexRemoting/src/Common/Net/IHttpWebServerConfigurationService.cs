/*
 * Declares HTTP server setup operations: binding a certificate thumbprint, given as text or bytes,
 * to a port; reserving server URIs for a user, SID or security descriptor; reading a port's
 * thumbprint; and listing reservations.
 */
using System.Collections.Generic;

namespace Telvonex.Remoting.Common.Net
{
	public interface IHttpWebServerConfigurationService
	{
		void BindCertificate(int port, string thumbprintText);

		void BindCertificate(int port, byte[] thumbprint);

		void ReserveServerUriForCurrentUser(string uri);

		void ReserveServerUriForUser(string uri, string userName);

		void ReserveServerUriForSid(string uri, string sid);

		void ReserveServerUri(string uri, string securityDescriptor);

		string TryGetCertificateThumprint(int port);

		IReadOnlyList<string> QueryUri();
	}
}
