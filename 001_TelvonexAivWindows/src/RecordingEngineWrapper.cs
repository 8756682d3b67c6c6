/*
 * Adapts a RecordingEngine to the IRecordingEngine interface by forwarding each call unchanged and
 * returning its task. Call order, results and exceptions are therefore whatever the wrapped engine
 * defines.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Aiv.RecordingEngineAmp;
using Telvonex.Aiv.RecordingEngineAmp.Storage;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;

namespace Telvonex.Aiv.Windows;

public class RecordingEngineWrapper : IRecordingEngine
{
    private readonly RecordingEngine internalEngine;

    public RecordingEngineWrapper()
    {
        // Each wrapper creates and holds its own engine; none is passed in from outside.
        internalEngine = new RecordingEngine();
    }

    public Task<bool> IsRunningAsync()
    {
        return internalEngine.GetIsRunningAsync();
    }

    public Task SetSourceIdAsync(string sourceId)
    {
        return internalEngine.SetSourceIdAsync(sourceId);
    }

    public Task<bool> StartAsync(string sessionId, IReadOnlyList<Streamer> streamers, IReadOnlyList<Storer> storers, RecordingEngineSettings settings)
    {
        return internalEngine.StartAsync(sessionId, streamers, storers, settings);
    }

    public Task<string> StopAsync()
    {
        return internalEngine.StopAsync();
    }

    public Task CleanUpAsync()
    {
        return internalEngine.CleanUpAsync();
    }
}
