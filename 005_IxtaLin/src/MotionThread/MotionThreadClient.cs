/*
 * Opens a motion stream from a device path with caller-supplied parameters and wraps it in a
 * StreamReader.
 */
using IxtaLin.Cgi;
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.MotionThread
{
    public class MotionThreadClient : IMotionThreadClient
    {
        private readonly ICgiClient cgiClient;

        public MotionThreadClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<System.IO.StreamReader> GetMotionStreamAsync(BranenorDevice branenorDevice, string path,
            NameValueCollection parameters, CancellationToken ct)
        {
            // The caller owns the returned reader, and disposing it also disposes the underlying
            // stream. ConfigureAwait(false) resumes without the caller's context.
            return (new System.IO.StreamReader(await this.cgiClient.GetStreamAsync(branenorDevice, path, parameters, ct).ConfigureAwait(false)));
        }
    }
}
