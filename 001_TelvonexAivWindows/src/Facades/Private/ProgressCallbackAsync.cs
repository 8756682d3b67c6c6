/*
 * Async progress callback taking the current step and, optionally, a list of streamers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    internal delegate Task ProgressCallbackAsync(
        AivStep aivStep, List<Streamer> list = null);
}
