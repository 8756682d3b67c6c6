/*
 * One runnable test kind: RunAsync reports progress through the callback, takes streams that
 * already failed, and returns its Test.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    internal interface ITestService
    {
        Task<Test> RunAsync(ProgressCallbackAsync progressCallbackAsync, List<Streamer> notPassedStreams, CancellationToken ct);
    }
}
