/*
 * Declares a check of a certificate against a target address.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Common.Net
{
	internal interface ICertificateNameValidator
	{
		bool Validate(X509Certificate certificate, string targetAddress);
	}
}
