/*
 * Renews and reports the certificate bound to the remoting port, handing each store and binding
 * step to the injected certificate service. Renewal runs in a fixed order: unbind the port, remove
 * the stored certificate, then read the stored certificate again and bind its thumbprint. Any
 * failed step returns (false, null). A failed removal first rebinds the old thumbprint so the port
 * is not left unbound.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common.Security;
using System.Security.Cryptography.X509Certificates;
using System;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Common
{
	internal class CertificateManagementService : ICertificateManagementService
	{
		private readonly ICertificateService certificateService;

		public CertificateManagementService(ICertificateService certificateService)
		{
			this.certificateService = certificateService;
		}

		public X509Certificate2 GetPublicCertificate()
		{
			var certificate = certificateService.GetStoredAdminRemotingSelfSignCertificate();
			return certificateService.GetPublicCertificate(certificate);
		}

		public (bool bindingSuccess, Nullable<DateTime> date) RenewRemotingCertificate(int port)
		{
			// Read before unbinding, so its thumbprint is still known for logging and for
			// rebinding if removal fails.
			var oldCertificate = certificateService.GetStoredAdminRemotingSelfSignCertificate();
			Log.Info($"Unbinding port: {port} for existing certificate: {oldCertificate.Thumbprint}");

			if (!certificateService.UnbindCertificate(port))
			{
				Log.Warn("Couldn't unbind port from certificate");
				Log.Info($"Returning old certificate {oldCertificate.Thumbprint}");

				return (bindingSuccess: false, date: null);
			}

			if (!certificateService.RemoveCertificate())
			{
				Log.Warn("Couldn't remove certificate from store");
				Log.Info($"Returning old certificate {oldCertificate.Thumbprint}");

				// The result of the rebind is not checked; the method reports failure either way.
				certificateService.BindCertificate(port, oldCertificate.Thumbprint);

				return (bindingSuccess: false, date: null);
			}

			// Read again after removal, so the thumbprint bound here comes from this second read.
			// On success, the date returned is this certificate's NotBefore.
			var certificate = certificateService.GetStoredAdminRemotingSelfSignCertificate();
			return certificateService.BindCertificate(port, certificate.Thumbprint) == true
				? (bindingSuccess: true, date: (DateTime?)certificate.NotBefore)
				: (bindingSuccess: false, date: null);
		}

		public (string name, Nullable<DateTime> validFrom) GetRemotingCertificateNameAndValidFromDate()
		{
			return certificateService.GetRemotingCertificateNameAndValidFromDate();
		}
	}
}
