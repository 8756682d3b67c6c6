/*
 * Fetches signal channel information for a device serial number, using web service credentials,
 * asynchronously with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IDeviceSignalChannelService
    {
        Task<DeviceSignalChannelInfo> GetDeviceSignalChannelInfoAsync(DeviceSerialNumber serialNumber, WebServiceCredentials credentials, CancellationToken ct);
    }
}
