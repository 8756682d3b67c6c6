/*
 * Creates a communication channel for a device serial number asynchronously, with cancellation.
 */
using Telvonex.RemoteAccess.Device;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IConnectionFactory
    {
        Task<ICommunicationChannel> CreateCommunicationChannelAsync(DeviceSerialNumber serialNumber, CancellationToken ct);
    }
}
