using System;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    /// <summary>
    /// certificate Service
    /// </summary>
    internal interface ICertificateService
    {
        /// <summary>
        /// get self sign certificate for remoting server
        /// </summary>
        /// <returns>X509Certificate2</returns>
        X509Certificate2 GetRemotingSelfSignCertificate();
        
        /// <summary>
        /// create self sign certificate
        /// </summary>
        /// <param name="endDateUtf">expire date</param>
        /// <returns>X509Certificate2</returns>
        X509Certificate2 CreateSelfSignCertificate(DateTime endDateUtf);
        /// <summary>
        /// get administrator certificate
        /// </summary>
        X509Certificate2 GetStoredAdminRemotingSelfSignCertificate();

        /// <summary>
        /// get public part only from spesefic certificate
        /// </summary>
        /// <param name="certificate"></param>
        X509Certificate2 GetPublicCertificate(X509Certificate2 certificate);
    }
}
