using JetBrains.Annotations;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.CrashDebug
{
    /// <summary>
    /// Provides access to download debug information and analyze coredumps.
    /// </summary>
    public interface IDebugClient
    {
        /// <summary>
        /// Downloads debug information, which can be used for crash analysis.
        /// </summary>
        /// <param name="branenorDevice">Branenor device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Stream</returns>
        Task<Stream> GetCrashDumpAsync([NotNull] BranenorDevice branenorDevice, CancellationToken ct);
    }
}
