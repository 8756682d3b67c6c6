using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Common
{
	/// <summary>
	/// Custom certificate validator.
	/// </summary>
	/// <param name="certificate">X509 Certificate</param>
	/// <param name="errors">SSL policy errors</param>
	/// <param name="certificateChain">Certificate chain.</param>
	/// <param name="endPoint">Endpoint of the caller</param>
	/// <returns>True if the validation is passed. False otherwise.</returns>
	public delegate bool CustomCertificateValidator(X509Certificate certificate, SslPolicyErrors errors, X509Chain certificateChain, DnsEndPoint endPoint);
}
