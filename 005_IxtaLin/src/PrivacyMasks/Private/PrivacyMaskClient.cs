/*
 * Sends privacy mask requests to a device's privacymask CGI and turns the replies into results.
 * Every method checks its arguments for null, asks the request builder for a query collection,
 * sends it through the CGI client with the caller's cancellation token, and hands the reply string
 * to the response parser. Overloads taking a BranenorDevice work on point-polygon masks, while
 * those taking a BranenorVideoSource address one image source and can add resolution and rotation.
 * Add, update and remove return a PrivacyMaskResult, and the list methods return collections. The
 * three collaborators are independent and hold no state between calls.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using IxtaLin.PrivacyMasks.Parameters;
using IxtaLin.PrivacyMasks.Private;

namespace IxtaLin.PrivacyMasks.Private
{
    internal class PrivacyMaskClient : IPrivacyMaskClient
    {
        private readonly ICgiClient cgiClient;

        private readonly IRequestBuilder builder;

        private readonly IResponseParser parser;

        /// <summary>
        /// The constructor does not check its dependencies, so a null one only fails on the first
        /// call that uses it.
        /// </summary>
        public PrivacyMaskClient(IResponseParser parser, IRequestBuilder builder, ICgiClient cgiClient)
        {
            this.parser = parser;
            this.builder = builder;
            this.cgiClient = cgiClient;
        }

        public async Task<PrivacyMaskResult> AddPrivacyMaskAsync(
            BranenorDevice device,
            PrivacyMask privacyMask,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(privacyMask);

            // The device-level add sends action=add with the mask's ptpolygon text and, when set,
            // its zoom low limit.
            var parameters = builder.CreateAddPrivacyMaskParameters(privacyMask);
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/privacymask.cgi", parameters, ct);

            // An empty reply means success, a reply starting with "Error:" gives a failed result
            // with the trimmed message, and any other text throws BranenorProtocolException.
            return parser.ParseActionResponse(response);
        }

        public async Task<PrivacyMaskResult> AddPrivacyMaskAsync(
            BranenorVideoSource videoSource,
            PixelBasedPrivacyMaskParameter privacyMask,
            CancellationToken ct,
            ResolutionParameter resolution = null,
            RotationParameter rotation = RotationParameter.Undefined)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.RequiresNotNull(privacyMask);

            // The query starts with the source's VideoSourceIndex as imagesource; a null
            // resolution and an Undefined rotation are simply left out.
            var parameters = builder.CreateAddPrivacyMaskParameters(videoSource, privacyMask, resolution, rotation);
            var response = await cgiClient.GetStringAsync(videoSource, "telvonex-cgi/privacymask.cgi", parameters, ct);

            return parser.ParseActionResponse(response);
        }

        public async Task<PrivacyMaskResult> UpdatePrivacyMaskAsync(
            BranenorVideoSource videoSource,
            PixelBasedPrivacyMaskParameter privacyMask,
            CancellationToken ct,
            ResolutionParameter resolution = null,
            RotationParameter rotation = RotationParameter.Undefined)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.RequiresNotNull(privacyMask);

            // Update sends the same fields as the pixel-based add except action=update, so the
            // device matches the mask to change by its name.
            var parameters = builder.CreateUpdatePrivacyMaskParameters(videoSource, privacyMask, resolution, rotation);
            var response = await cgiClient.GetStringAsync(videoSource, "telvonex-cgi/privacymask.cgi", parameters, ct);

            return parser.ParseActionResponse(response);
        }

        public async Task<PrivacyMaskResult> RemovePrivacyMaskAsync(BranenorDevice device, string name, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Only null is rejected here; an empty name is still sent to the device.
            Parameter.RequiresNotNull(name);

            var parameters = builder.CreateRemovePrivacyMaskParameters(name);
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/privacymask.cgi", parameters, ct);

            return parser.ParseActionResponse(response);
        }

        public async Task<PrivacyMaskResult> RemovePrivacyMaskAsync(
            BranenorVideoSource videoSource,
            string name,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.RequiresNotNull(name);

            // Unlike the device-level remove, this adds imagesource, so only the mask on that
            // video source is targeted.
            var parameters = builder.CreateRemovePrivacyMaskParameters(videoSource, name);
            var response = await cgiClient.GetStringAsync(videoSource, "telvonex-cgi/privacymask.cgi", parameters, ct);

            return parser.ParseActionResponse(response);
        }

        /// <summary>
        /// A reply that starts with "Error:" is thrown as BranenorProtocolException here, unlike the
        /// add, update and remove calls, which return a failed result.
        /// </summary>
        public async Task<IEnumerable<PrivacyMaskName>> ListPrivacyMasksAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The list query carries no name or source, just query=list.
            var parameters = builder.CreateListPrivacyMaskParameters();
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/privacymask.cgi", parameters, ct);

            // Each reply line of the form "id: name" becomes a PrivacyMaskName; lines that do not
            // fit that pattern are skipped.
            return parser.ParseListQueryResponse(response);
        }

        public async Task<IEnumerable<Responses.PixelBasedPrivacyMaskListItem>> ListPixelBasedPrivacyMasksAsync(
            BranenorVideoSource videoSource,
            CancellationToken ct,
            ResolutionParameter resolution = null,
            RotationParameter rotation = RotationParameter.Undefined)
        {
            Parameter.RequiresNotNull(videoSource);

            var parameters =
                builder.CreateListPixelBasedPrivacyMaskParameters(
                    videoSource,
                    resolution,
                    rotation);
            // The query asks for listpxjson, so the reply is expected to be JSON rather than the
            // line format used by the device-level list.
            var response = await cgiClient.GetStringAsync(videoSource, "telvonex-cgi/privacymask.cgi", parameters, ct);

            // An "Error:" reply throws, a reply whose mask list is absent yields an empty
            // sequence, and JSON that cannot be read throws BranenorProtocolException carrying the
            // JsonException.
            return parser.ParseListPxQueryResponse(response);
        }
    }
}
