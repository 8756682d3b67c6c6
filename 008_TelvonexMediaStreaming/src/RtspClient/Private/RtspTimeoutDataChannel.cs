/*
 * Adds the RTSP write overload, which carries an RTCP flag, to the generic timeout channel and
 * passes it through the base helper.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.RtspClient.Private
{
    internal class RtspTimeoutDataChannel: TimeoutDataChannel<IRtspDataChannel>, IRtspDataChannel
    {
        public RtspTimeoutDataChannel(IRtspDataChannel outputChannel, TimeSpan timeout) 
            : base(outputChannel, timeout)
        {}

        public Task WriteAsync(IEnumerable<byte> data, bool isRtcp, CancellationToken ct)
        {
            // The delegate takes a token instead of capturing ct, so the helper decides which
            // token the wrapped write receives.
            Func<CancellationToken, Task> taskGetter = token => OutputChannel.WriteAsync(data, isRtcp, token);
            return RunWithTimeoutAsync(taskGetter, ct);
        }
    }
}
