using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// Entry point for getting <see cref="WebServiceCredentials"/>
    /// </summary>
    public interface IWebServiceCredentialsService
    {
        /// <summary>
        /// Gets <see cref="WebServiceCredentials"/> used for device authentication and lookup requests.
        /// </summary>
        /// <returns>Returns connection credentials to remote lookup <see cref="WebServiceCredentials"/>.</returns>
        Task<WebServiceCredentials> GetWebServiceCredentialsAsync();

        /// <summary>
        /// Returns a DeviceCertificate, the type that EnableClientSslAsync and
        /// CreateClientSslStreamAsync accept for checking the device.
        /// </summary>
        Task<DeviceCertificate> GetDeviceCertificateAsync(string serialNumber);
    }
}
