/*
 * Declares a single asynchronous ping to a device with a timeout value.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.FallbackRecording
{
    public interface IWatchdogClient
    {
        Task PingAsync(BranenorDevice device, int timeout, CancellationToken ct);
    }
}
