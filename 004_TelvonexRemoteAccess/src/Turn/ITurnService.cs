/*
 * Defines the asynchronous TURN client operations, each of which works over an IStreamWrapper with
 * the caller's NetworkCredential and a CancellationToken. AllocateRequestAsync produces the
 * AllocationResult that every other method takes as input. ConnectRequestAsync produces the
 * ConnectResult that ConnectionBindAsync then needs.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn
{
    internal interface ITurnService
    {
        Task<AllocationResult> AllocateRequestAsync(IStreamWrapper stream, NetworkCredential credentials, CancellationToken ct);

        /// <summary>
        /// Targets one device by its serial number and address, under an allocation already
        /// obtained from AllocateRequestAsync.
        /// </summary>
        Task<ConnectResult> ConnectRequestAsync(IStreamWrapper stream, DeviceSerialNumber deviceSerialNumber, AllocationResult allocationResult, NetworkCredential credentials, IPEndPoint deviceAddress, CancellationToken ct);

        /// <summary>
        /// Binds a connection using the ConnectResult from ConnectRequestAsync, together with the
        /// same allocation.
        /// </summary>
        Task ConnectionBindAsync(IStreamWrapper stream, ConnectResult connectResult, NetworkCredential credentials, AllocationResult allocationResult, CancellationToken ct);

        Task RefreshAllocationAsync(IStreamWrapper controlStream, AllocationResult allocationResult, NetworkCredential networkCredential, CancellationToken ct);

        Task WriteRefreshAllocationAsync(IStreamWrapper controlStream, AllocationResult allocationResult, NetworkCredential networkCredential, CancellationToken ct);

        Task DeleteAllocationAsync(IStreamWrapper controlStream, AllocationResult allocationResult, NetworkCredential networkCredential, CancellationToken ct);

        Task<CreatePermissionResult> SendCreatePermissionRequestAsync(IStreamWrapper stream, AllocationResult allocationResult, NetworkCredential credentials, CancellationToken ct);

        Task WriteCreatePermissionRequestAsync(IStreamWrapper controlStream, AllocationResult allocationResult, NetworkCredential controlChannelCredentials, CancellationToken ct);

        /// <summary>
        /// Reads the next message from the stream as a TurnMessage, using the allocation and
        /// credentials.
        /// </summary>
        Task<TurnMessage> ReadMessageAsync(IStreamWrapper stream, AllocationResult allocationResult,
            NetworkCredential credentials, CancellationToken ct);
    }
}
