/*
 * Recording engine contract. StressTestService starts a session per part with a fresh id,
 * streamers, storers and settings, and polls IsRunningAsync each second. It then hands the engine
 * to IAivReportFormatService.GetTestsAsync to read the results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Aiv.RecordingEngineAmp;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Aiv.Windows
{
    using Telvonex.Aiv.RecordingEngineAmp.Storage;

    [SingleInstance]
    public interface IRecordingEngine
    {
        Task<bool> IsRunningAsync();

        Task SetSourceIdAsync(string sourceId);

        Task<bool> StartAsync(string sessionId, IReadOnlyList<Streamer> streamers, IReadOnlyList<Storer> storers,
            RecordingEngineSettings settings);

        Task<string> StopAsync();

        Task CleanUpAsync();
    }
}
