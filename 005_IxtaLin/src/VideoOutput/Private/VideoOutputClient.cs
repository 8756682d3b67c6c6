using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Cgi;

namespace IxtaLin.VideoOutput.Private
{
    /// <summary>
    /// Thin transport layer over the video output CGI scripts: each call builds parameters, issues
    /// one GET and hands the raw response text to the parser, which is where malformed or error XML
    /// surfaces.
    /// </summary>
    internal class VideoOutputClient : IVideoOutputClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IResponseParser responseParser;
        private readonly IRequestBuilder requestBuilder;

        /// <summary>
        /// All three collaborators are injected; none is null-checked here, so a missing
        /// registration fails on first use rather than at construction.
        /// </summary>
        public VideoOutputClient(
            IRequestBuilder requestBuilder,
            ICgiClient cgiClient,
            IResponseParser responseParser)
        {
            this.requestBuilder = requestBuilder;
            this.cgiClient = cgiClient;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// This CGI request will return the schema version the current cgi scripts in this product conforms to.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>The schema version.</returns>
        public async Task<System.Version> GetSchemaVersionAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            // Every public method checks the device before any request is built, so a null device
            // never reaches the CGI client.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetSchemaVersionsCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getschemaversions.cgi", parameters, ct);
            return responseParser.ParseGetSchemaVersionsResponse(response);
        }

        /// <summary>
        /// This CGI request will return the different video sources available, that can be used in the video output feature controls.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>The available video sources.</returns>
        public async Task<IReadOnlyList<VideoSource>> GetVideoSourcesAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetVideoSourcesCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getvideosources.cgi", parameters, ct);
            return responseParser.ParseGetVideoSourcesResponse(response);
        }

        /// <summary>
        /// This CGI request will select a video source for video output control.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="videoSource"> The video source to set.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetVideoSourceAsync(BranenorDevice branenorDevice, VideoSource videoSource, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);
            // The source object must be non-null because only its Id is sent; the rest of the
            // object never leaves the client.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(videoSource);

            var parameters = requestBuilder.MakeSetVideoSourceCgiParameters(videoSource.Id);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setvideosource.cgi", parameters, ct);
            // Set calls discard the parser's result; the parse step is kept because it is what
            // turns an error response into an exception.
            responseParser.ParseSetVideoSourcesResponse(response);
        }

        /// <summary>
        /// This CGI request will get the current mirroring video output.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Flag mirrorring enabled/disabled.</returns>
        public async Task<bool> GetMirroringAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetMirroringCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getmirroring.cgi", parameters, ct);
            return responseParser.ParseGetMirroringResponse(response);
        }

        /// <summary>
        /// This CGI request will set mirroring video output mode.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="enabled"> Flag to set mirroring enabled/disabled.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetMirroringAsync(BranenorDevice branenorDevice, bool enabled, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeSetMirroringCgiParameters(enabled);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setmirroring.cgi", parameters, ct);
            responseParser.ParseSetMirroringResponse(response);
        }

        /// <summary>
        /// This CGI request will get the sequence video output mode.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns> The sequence durations configured on the device </returns>
        public async Task<IReadOnlyList<VideoSourceSequenceDuration>> GetSequencePartDurationsAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetSequenceCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getsequence.cgi", parameters, ct);
            return responseParser.ParseGetSequenceResponse(response);
        }

        /// <summary>
        /// This CGI request will set the sequence video output mode.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="videoSourceSequenceDurations"> The video source sequence durations to set.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetSequenceAsync(BranenorDevice branenorDevice, IReadOnlyList<VideoSourceSequenceDuration> videoSourceSequenceDurations, CancellationToken ct)
        {
            // Only the device is checked; the durations list goes to the request builder as given,
            // including null or empty.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeSetSequenceCgiParameters(videoSourceSequenceDurations);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setsequence.cgi", parameters, ct);
            responseParser.ParseSetSequenceResponse(response);
        }

        /// <summary>
        /// This CGI request will get the quad view video output video sources.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Video source ids to view on the quad view mode.</returns>
        public async Task<IReadOnlyList<uint>> GetQuadViewAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetQuadViewCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getquadview.cgi", parameters, ct);
            return responseParser.ParseGetQuadViewResponse(response);
        }

        /// <summary>
        /// This CGI request will set the quad view video output video sources.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="videoSourceIds"> The video source ids to arrange in quad view mode.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetQuadViewAsync(BranenorDevice branenorDevice, IReadOnlyList<uint> videoSourceIds, CancellationToken ct)
        {
            // The id list is passed through unchecked, so the number of ids matching the four quad
            // view slots is left to the builder or the device.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeSetQuadViewCgiParameters(videoSourceIds);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setquadview.cgi", parameters, ct);
            responseParser.ParseSetQuadViewResponse(response);
        }

        /// <summary>
        /// This CGI request will get the rotation video output for all channels.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Rotation degrees.</returns>
        public async Task<IReadOnlyList<Rotation>> GetRotationAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetRotationCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getrotation.cgi", parameters, ct);
            return responseParser.ParseGetRotationResponse(response);
        }

        /// <summary>
        /// This CGI request will set the rotation video output for all channels.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="rotation"> The rotation degrees to set.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetRotationAsync(BranenorDevice branenorDevice, Rotation rotation, CancellationToken ct)
        {
            // Rotation is not null-checked here; only its Degrees value is sent.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeSetRotationCgiParameters(rotation.Degrees);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setrotation.cgi", parameters, ct);
            responseParser.ParseSetRotationResponse(response);
        }

        /// <summary>
        /// This CGI request will get the text overlay video output for all sources.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Text overlay value.</returns>
        public async Task<TextOverlay> GetTextOverlayAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetTextOverlayCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/gettextoverlay.cgi", parameters, ct);
            return responseParser.ParseGetTextOverlayResponse(response);
        }

        /// <summary>
        /// This CGI request will set the text overlay video output for all sources.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="overlay"> The text overlay to set.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetTextOverlayAsync(BranenorDevice branenorDevice, TextOverlay overlay, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            // The overlay object goes straight to the builder, so any null handling or field
            // validation happens there.
            var parameters = requestBuilder.MakeSetTextOverlayCgiParameters(overlay);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/settextoverlay.cgi", parameters, ct);
            responseParser.ParseSetTextOverlayResponse(response);
        }

        /// <summary>
        /// This CGI request will get the image overlay video output for all sources.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Image overlay value.</returns>
        public async Task<ImageOverlay> GetImageOverlayAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetImageOverlayCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getimageoverlay.cgi", parameters, ct);
            return responseParser.ParseGetImageOverlayResponse(response);
        }

        /// <summary>
        /// This CGI request will set the image overlay video output for all sources.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="overlay"> The image overlay to set.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetImageOverlayAsync(BranenorDevice branenorDevice, ImageOverlay overlay, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeSetImageOverlayCgiParameters(overlay);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setimageoverlay.cgi", parameters, ct);
            responseParser.ParseSetImageOverlayResponse(response);
        }

        /// <summary>
        /// This CGI request will get the image settings enabled flag per video oputput video source. Anormal operation is to set all sources, but on some products
        /// the settins can be set for each source.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Image settings enabled flag per video source id.</returns>
        public async Task<IDictionary<int, bool>> GetIsVideoOutputUsingImageSettingsAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetSourceSettingsEnabledCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getsourcesettingsenabled.cgi", parameters, ct);
            // Keys are video source ids as returned by the device, each mapped to whether image
            // settings are used for that source.
            return responseParser.ParseGetSourceSettingsEnabledResponse(response);
        }

        ///<inheritdoc cref="IVideoOutputClient.UseImageSettingsForVideoOutputAsync(BranenorDevice, int, bool, CancellationToken)" />
        public async Task UseImageSettingsForVideoOutputAsync(BranenorDevice branenorDevice, int videoSourceId, bool enabled, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            // The source id is sent as given; whether one id can stand for all sources is up to
            // the device.
            var parameters = requestBuilder.MakeSetSourceSettingsEnabledCgiParameters(videoSourceId, enabled);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setsourcesettingsenabled.cgi", parameters, ct);
            responseParser.ParseSetSourceSettingsEnabledResponse(response);
        }

        /// <summary>
        /// This CGI request returns the current capabilities on the video output device.    
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>Video output supported capabilities in the device.</returns>
        public async Task<IReadOnlyDictionary<VideoOutputCapabilityKey, bool>> GetVideoOutputCapabilitiesAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetSupportedCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getsupported.cgi", parameters, ct);
            // The result maps each capability key to a supported flag, so callers should check it
            // before using quad view or other optional modes.
            return responseParser.ParseGetSupportedResponse(response);
        }

        /// <summary>
        /// This CGI request allows to perform video output control setting a mode.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="outputMode">The video output mode get the current capabilities of the device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        public async Task SetActiveModeAsync(BranenorDevice branenorDevice, VideoOutputMode outputMode, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeSetActiveModeCgiParameters(outputMode);
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/setactivemode.cgi", parameters, ct);
            responseParser.ParseSetActiveModeResponse(response);
        }

        /// <summary>
        /// This CGI request will get the currently active video output mode.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Gets the default <see cref="CancellationToken"/>.</param>
        /// <exception cref="BranenorException">If XML could not be parsed correctly.</exception>
        /// <returns>The active video output modes.</returns>
        public async Task<IDictionary<VideoOutputMode, bool>> GetActiveModeAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(branenorDevice);

            var parameters = requestBuilder.MakeGetActiveModeCgiParameters();
            var response = await MakeCgiRequestAsync(branenorDevice, "telvonex-cgi/videooutput/getactivemode.cgi", parameters, ct);
            // Several modes come back with a flag each, rather than a single mode, so callers must
            // pick out the true entries.
            return responseParser.ParseGetActiveModeResponse(response);
        }

        /// <summary>
        /// Shared path for every CGI call, so a change to transport or error handling applies to
        /// all video output requests at once.
        /// </summary>
        private async Task<string> MakeCgiRequestAsync(BranenorDevice device, string cgiPath, NameValueCollection parameters, CancellationToken ct)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, avoiding deadlocks when callers block on the task.
            return await cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
        }
    }
}
