/*
 * Abstracts running external processes with cancellation, either returning standard output or only
 * awaiting exit.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.SystemReport.Utilities
{
    public interface IShell
    {
        Task<string> GetProcessOutputAsync(string name, string arguments, CancellationToken ct);
        Task RunProcessAsync(string name, string arguments, CancellationToken ct);
    }
}
