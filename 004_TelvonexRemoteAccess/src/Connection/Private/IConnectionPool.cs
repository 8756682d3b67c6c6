/*
 * A pool of communication channels: GetAsync returns one for a serial number, and Add puts a
 * channel into the pool.
 */
using Telvonex.RemoteAccess.Device;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IConnectionPool
    {
        Task<ICommunicationChannel> GetAsync(DeviceSerialNumber serialNumber, CancellationToken ct);

        void Add(ICommunicationChannel channel);
    }
}
