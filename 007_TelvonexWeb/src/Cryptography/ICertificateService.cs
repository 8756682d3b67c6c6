/*
 * Declares creation of an exportable self-signed X.509 certificate that expires at a given UTC
 * time.
 */
namespace Telvonex.Web.Cryptography;

using System;
using System.Security.Cryptography.X509Certificates;

public interface ICertificateService
{
    X509Certificate2 CreateExportableSelfSignCertificate(DateTime endDateUtc);
}
