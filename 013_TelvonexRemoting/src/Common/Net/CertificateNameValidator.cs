/*
 * Accepts a certificate when any entry of its subject alternative name extension matches a target
 * address. Validate requires an X509Certificate2 and reads the extension by its standard object
 * identifier. The extension's formatted text is parsed into entries, and each entry is compared in
 * turn by CertificateServiceIdentityValidator until one matches.
 */
using Telvonex.Core.Logging;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Common.Net
{
	internal class CertificateNameValidator : ICertificateNameValidator
	{
		private const string SubjectAlternativeNameOid = "2.5.29.17";

		public bool Validate(X509Certificate certificate, string targetAddress)
		{
			var x509Certificate2 = certificate as X509Certificate2;

			if (x509Certificate2 == null)
			{
				Log.Warn($"Failing validation because certificate was not of type {"x509Certificate2"}");
				return false;
			}

			return ValidateSanEntries(x509Certificate2.Extensions[SubjectAlternativeNameOid], targetAddress);
		}

		private static bool ValidateSanEntries(X509Extension extension, string targetAddress)
		{
			if (extension == null)
			{
				// A certificate with no subject alternative name extension never passes, because
				// the subject name is not consulted.
				return false;
			}

			var entries = GetIpAndDnsNamesFromSan(new System.Security.Cryptography.AsnEncodedData(extension.Oid, extension.RawData));
			foreach (var entry in entries)
			{
				var result = CertificateServiceIdentityValidator.Validate(entry, targetAddress);

				Log.Debug($"Comparing {targetAddress} to {entry}. Is valid: {result}");

				if (result)
				{
					return true;
				}
			}

			return false;
		}

		private static System.Collections.Generic.List<string> GetIpAndDnsNamesFromSan(System.Security.Cryptography.AsnEncodedData asnData)
		{
			return asnData.Format(false)
				.Split(',')
				.Select(x => x.Trim())
				.Select(CertificateSubjectAlternativeNameParser.ParseSanEntryOrDefault)
				.Where(x => x != null)
				.ToList();
		}
	}
}
