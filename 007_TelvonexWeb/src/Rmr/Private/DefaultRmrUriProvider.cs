/*
 * Supplies the RMR base URI, computed once per instance through TelvonexEndpoints.OnHost and
 * returned unchanged by every GetBaseUri call.
 */
using System;

namespace Telvonex.Web.Rmr.Private
{
    internal class DefaultRmrUriProvider : IRmrUriProvider
    {
        private readonly Uri defaultStageBaseUri = WebService.TelvonexEndpoints.OnHost(new Uri("http://public.relay-stage.example/acsapi/subscriptions/acsremoteaccess"));

        public Uri GetBaseUri()
        {
            return this.defaultStageBaseUri;
        }
    }
}
