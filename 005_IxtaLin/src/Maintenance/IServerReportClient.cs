/*
 * Declares generating a server report for a device as a string.
 */
using System.Threading.Tasks;
using System.Threading;

namespace IxtaLin.Maintenance
{
    public interface IServerReportClient
    {
        Task<string> GenerateServerReportAsync(BranenorDevice device, CancellationToken ct);
    }
}
