/*
 * Fetches a device's signal channel login and endpoints, given its serial number, a client
 * certificate and token credentials.
 */
using System.Security.Cryptography.X509Certificates;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.DeviceSignalChannel
{
    public interface IDeviceSignalChannelService
    {
        Task<DeviceSignalChannelInfo> GetDeviceSignalChannelAsync(DeviceSerialNumber deviceSerialNumber, X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct);
    }
}
