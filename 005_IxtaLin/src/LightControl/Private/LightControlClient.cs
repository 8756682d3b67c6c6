/*
 * Switches a device light on or off and reads its state, all through posts to one light control
 * CGI path. Request parameters come from the request builder. Only the state query's response is
 * parsed; the on and off calls return the post's task directly, so their response text is
 * discarded.
 */
using IxtaLin.Cgi;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.LightControl.Private
{
    internal class LightControlClient : ILightControlClient
    {
        private const string LightControlCgi = "telvonex-cgi/lightcontrol.cgi";

        private readonly IRequestBuilder builder;
        private readonly ICgiClient cgiClient;
        private readonly IResponseParser parser;

        public LightControlClient(ICgiClient cgiClient, IRequestBuilder builder, IResponseParser parser)
        {
            this.cgiClient = cgiClient;
            this.builder = builder;
            this.parser = parser;
        }

        public Task TurnLightOnAsync(BranenorDevice device, int lightLevel, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            // The task is returned unawaited, so callers see request failures only when they await
            // it. The device null check, by contrast, throws synchronously.
            return cgiClient.PostStringAsync(device, LightControlCgi, builder.CreateSetLightLevelParameters(lightLevel), ct, null, true);
        }

        public Task TurnLightOffAsync(BranenorDevice device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            return cgiClient.PostStringAsync(device, LightControlCgi, builder.CreateSetNoLightParameters(), ct, null, true);
        }

        public async Task<bool> GetIsLightOnAsync(BranenorDevice device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            NameValueCollection cgiParameters = builder.CreateCheckLightParameters();

            string checkResponse = await cgiClient.PostStringAsync(device, LightControlCgi, cgiParameters, ct, null, true);
            // True means any level other than 0 was reported; see ResponseParser.
            return parser.ParseIsLightOn(checkResponse);
        }
    }
}
