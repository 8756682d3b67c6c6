namespace Telvonex.Remoting.Plugins
{
	using System;
	using System.Net;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;

	/// <summary>
	/// Represents an interface for webservice which will be used to validate X509 certificate used
	/// at client side for SSL authentication.
	/// </summary>
	public interface ICertificateValidator
	{
		/// <summary>
		/// Validates X509 certificate presented by a client for authentication.
		/// </summary>
		/// <param name="certificate">
		/// Certificate which is proffered for authentication.
		/// </param>
		/// <param name="endPoint">
		/// Client host name and port number.
		/// </param>
		/// <returns>
		/// Returns true if certificate is valid, else returns false.
		/// </returns>
		Boolean Validate(X509Certificate certificate, DnsEndPoint endPoint);
	}
}
