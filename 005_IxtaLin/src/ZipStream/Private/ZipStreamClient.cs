/*
 * Wraps a device's ZipStream CGI interface: each public method validates its arguments, asks the
 * injected request builder for query parameters, sends them through MakeCgiRequestAsync to a fixed
 * CGI path, and hands the response text to the injected response parser. Most operations come in
 * pairs, one taking a BranenorVideoSource and passing its VideoSourceIndex to the builder, and one
 * taking a BranenorDevice with no index. The set operations funnel into a few private helpers, one
 * per CGI path, which the video source overloads also reach by passing the source as the device.
 * Support checks either read a device parameter or compare the reported schema version with a
 * minimum.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using IxtaLin.Common;
using IxtaLin.Param;

namespace IxtaLin.ZipStream.Private
{
    internal class ZipStreamClient : IZipStreamClient
    {
        /// <summary>
        /// Compared with == against the parameter value, so the match is ordinal and case
        /// sensitive.
        /// </summary>
        private const string PositiveResponse = "yes";

        /// <summary>
        /// Set once in the constructor and never reassigned; paramClient is used only by
        /// IsZipStreamSupportedAsync, and cgiClient only through MakeCgiRequestAsync.
        /// </summary>
        private readonly IParamClient paramClient;
        private readonly ICgiClient cgiClient;
        /// <summary>
        /// The builder decides the query for each call and the parser turns each reply into
        /// results, so this class holds only the CGI paths and argument checks.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        /// <summary>
        /// No null checks are made here; a null collaborator surfaces only when a method first uses
        /// it.
        /// </summary>
        public ZipStreamClient(
            IParamClient paramClient,
            ICgiClient cgiClient,
            IRequestBuilder requestBuilder,
            IResponseParser responseParser)
        {
            this.paramClient = paramClient;
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// Unlike the other checks, this one reads a device parameter rather than calling a
        /// ZipStream CGI.
        /// </summary>
        public async Task<bool> IsZipStreamSupportedAsync(
            BranenorDevice device,
            UserGroup userGroup,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The same string is both requested and used as the lookup key, so the two always
            // agree.
            string zipStreamParameter = Parameters.Properties.ZipStream.ZipStream;
            var result = await this.paramClient.GetParametersAsync(device, userGroup, new List<string> { zipStreamParameter }, ct);
            // A key the parameter client omits reads as null, and any value other than exactly
            // "yes" (including different casing) counts as unsupported.
            return result[zipStreamParameter] == PositiveResponse;
        }

        public async Task<IReadOnlyCollection<Strength>> ListStrengthsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            NameValueCollection cgiParameters = this.requestBuilder.MakeListStrengthsCgiParameters();
            // CGI paths are passed without a leading slash and are the same for every call of a
            // given operation.
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/liststrengths.cgi", cgiParameters, ct);
            return this.responseParser.ParseListStrengthsResponse(cgiResponse);
        }

        /// <summary>
        /// The video source overload passes the source's index to the builder; the device overload
        /// below builds parameters with no index.
        /// </summary>
        public Task SetStrengthAsync(BranenorVideoSource videoSource, Strength strength, CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);
            // Strength.None is rejected before any request is sent.
            Parameter.Requires(strength != Strength.None);

            NameValueCollection cgiParameters =
                this.requestBuilder.MakeSetStrengthCgiParameters(videoSource.VideoSourceIndex, strength);
            return this.SetStrengthAsync(videoSource, cgiParameters, ct);
        }

        public Task SetStrengthAsync(BranenorDevice device, Strength strength, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(strength != Strength.None);

            NameValueCollection cgiParameters = this.requestBuilder.MakeSetStrengthCgiParameters(strength);
            return this.SetStrengthAsync(device, cgiParameters, ct);
        }

        public async Task<IReadOnlyCollection<GopMode>> ListGopModesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            NameValueCollection cgiParameters = this.requestBuilder.MakeListGopModesCgiParameters();
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/listgopmodes.cgi", cgiParameters, ct);
            return this.responseParser.ParseListGopModesResponse(cgiResponse);
        }

        /// <summary>
        /// Sets mode and maximum length in one setgop.cgi request; the length must lie from 1 to
        /// 1200 inclusive, so 1200 passes and 0 fails.
        /// </summary>
        public Task SetGopAsync(
            BranenorVideoSource videoSource,
            GopMode gopMode,
            int maxGopLength,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.Requires(gopMode != GopMode.None);
            Parameter.Requires(maxGopLength >= 1 && maxGopLength <= 1200);

            NameValueCollection cgiParameters = this.requestBuilder.MakeSetGopCgiParameters(
                videoSource.VideoSourceIndex,
                gopMode,
                maxGopLength);
            return this.SetGopAsync(videoSource, cgiParameters, ct);
        }

        public Task SetGopAsync(BranenorDevice device, GopMode gopMode, int maxGopLength, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(gopMode != GopMode.None);
            Parameter.Requires(maxGopLength >= 1 && maxGopLength <= 1200);

            NameValueCollection cgiParameters = this.requestBuilder.MakeSetGopCgiParameters(gopMode, maxGopLength);
            return this.SetGopAsync(device, cgiParameters, ct);
        }

        /// <summary>
        /// Shares setgop.cgi with SetGopAsync, but the builder is given only the mode.
        /// </summary>
        public Task SetGopModeAsync(BranenorVideoSource videoSource, GopMode gopMode, CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.Requires(gopMode != GopMode.None);

            NameValueCollection cgiParameters =
                this.requestBuilder.MakeSetGopCgiParameters(videoSource.VideoSourceIndex, gopMode);
            return this.SetGopAsync(videoSource, cgiParameters, ct);
        }

        public Task SetGopModeAsync(BranenorDevice device, GopMode gopMode, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(gopMode != GopMode.None);

            NameValueCollection cgiParameters = this.requestBuilder.MakeSetGopCgiParameters(gopMode);
            return this.SetGopAsync(device, cgiParameters, ct);
        }

        /// <summary>
        /// The check here accepts 1 through 1199: 1199 passes, while 0 and 1200 fail.
        /// </summary>
        public Task SetMaxGopLengthAsync(BranenorVideoSource videoSource, int maxGopLength, CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.Requires(maxGopLength > 0 && maxGopLength < 1200);

            NameValueCollection cgiParameters =
                this.requestBuilder.MakeSetGopCgiParameters(videoSource.VideoSourceIndex, maxGopLength);
            return this.SetGopAsync(videoSource, cgiParameters, ct);
        }

        public Task SetMaxGopLengthAsync(BranenorDevice device, int maxGopLength, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(maxGopLength > 0 && maxGopLength < 1200);

            NameValueCollection cgiParameters = this.requestBuilder.MakeSetGopCgiParameters(maxGopLength);
            return this.SetGopAsync(device, cgiParameters, ct);
        }

        /// <summary>
        /// Fetches the status dictionary keyed by channel number and returns the one entry for this
        /// source.
        /// </summary>
        public async Task<ZipStreamSettings> GetSettingsAsync(BranenorVideoSource videoSource, CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);

            // The index is read once and reused for the lookup and the error message, so both
            // refer to the same source.
            // The device numbers its channels from 1, as the request does (camera=index+1).
            int videoSource_index = videoSource.VideoSourceIndex + 1;
            NameValueCollection cgiParameters =
                this.requestBuilder.MakeGetStatusCgiParameters(videoSource.VideoSourceIndex);
            IReadOnlyDictionary<int, ZipStreamSettings> response = await this.GetSettingsAsync(videoSource, cgiParameters, ct);
            // For a source with index 2 the key looked up is 3; if the reply has no key 3,
            // ExceptionHelper is called to report a protocol error naming 3 and the source.
            if (!response.ContainsKey(videoSource_index))
            {
                ExceptionHelper.ThrowProtocolException("ZipStream settings not found for source {0} on {1}", new object[] { videoSource_index, videoSource });
            }

            return response[videoSource_index];
        }

        /// <summary>
        /// Returns the parser's whole dictionary unchanged, one entry per channel the reply lists.
        /// </summary>
        public Task<IReadOnlyDictionary<int, ZipStreamSettings>> GetSettingsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            NameValueCollection cgiParameters = this.requestBuilder.MakeGetStatusCgiParameters();
            return this.GetSettingsAsync(device, cgiParameters, ct);
        }

        /// <summary>
        /// FPS modes need schema 1.1 or later.
        /// </summary>
        private static readonly Version MinimumFpsModeSchemaVersion = new Version(1, 1);

        /// <summary>
        /// Queries getschemaversions.cgi on every call; nothing is cached between calls.
        /// </summary>
        public async Task<bool> IsFpsModesSupportedAsync(BranenorDevice device, CancellationToken ct)
        {
            NameValueCollection cgiParameters = this.requestBuilder.MakeGetSchemaVersionsCgiParameters();
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/getschemaversions.cgi", cgiParameters, ct);
            Version version = this.responseParser.ParseGetSchemaVersionsResponse(cgiResponse);
            // A reported 1.2 passes; 1.0 fails; 1.1.0 also passes, since Version ranks a defined
            // build number above an undefined one.
            return version >= MinimumFpsModeSchemaVersion;
        }

        public async Task<IReadOnlyCollection<FpsMode>> ListFpsModesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            NameValueCollection cgiParameters = this.requestBuilder.MakeListFpsModesCgiParameters();
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/listfpsmodes.cgi", cgiParameters, ct);
            return this.responseParser.ParseListFpsModesResponse(cgiResponse);
        }

        public Task SetFpsModeAsync(BranenorVideoSource videoSource, FpsMode fpsMode, CancellationToken ct)
        {
            Parameter.RequiresNotNull(videoSource);
            Parameter.Requires(fpsMode != FpsMode.None);

            NameValueCollection cgiParameters =
                this.requestBuilder.MakeSetFpsModeCgiParameters(videoSource.VideoSourceIndex, fpsMode);
            return this.SetFpsModeAsync(videoSource, cgiParameters, ct);
        }

        public Task SetFpsModeAsync(BranenorDevice device, FpsMode fpsMode, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(fpsMode != FpsMode.None);

            NameValueCollection cgiParameters = this.requestBuilder.MakeSetFpsModeCgiParameters(fpsMode);
            return this.SetFpsModeAsync(device, cgiParameters, ct);
        }

        /// <summary>
        /// Profiles need schema 1.3 or later, so a device reporting 1.2 supports FPS modes but not
        /// profiles.
        /// </summary>
        private static readonly Version MinimumProfilesSchemaVersion = new Version(1, 3);

        public async Task<bool> IsProfilesSupportedAsync(BranenorDevice device, CancellationToken ct)
        {
            NameValueCollection cgiParameters = this.requestBuilder.MakeGetSchemaVersionsCgiParameters();
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/getschemaversions.cgi", cgiParameters, ct);
            Version version = this.responseParser.ParseGetSchemaVersionsResponse(cgiResponse);
            return version >= MinimumProfilesSchemaVersion;
        }

        /// <summary>
        /// The parser turns the listprofiles.cgi reply into the collection returned.
        /// </summary>
        public async Task<IReadOnlyCollection<ZipStreamProfile>> ListProfilesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            NameValueCollection cgiParameters = this.requestBuilder.MakeListZipStreamProfilesCgiParameters();
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/listprofiles.cgi", cgiParameters, ct);
            return this.responseParser.ParseListZipStreamProfiles(cgiResponse);
        }

        /// <summary>
        /// The private helpers each pair one CGI path with its parser; for the set operations, the
        /// parser call is the only inspection of the reply before the task completes.
        /// </summary>
        private async Task SetStrengthAsync(
            BranenorDevice device,
            NameValueCollection requestParameters,
            CancellationToken ct)
        {
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/setstrength.cgi", requestParameters, ct);
            this.responseParser.ParseSetStrengthResponse(cgiResponse);
        }

        private async Task SetGopAsync(
            BranenorDevice device,
            NameValueCollection requestParameters,
            CancellationToken ct)
        {
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/setgop.cgi", requestParameters, ct);
            this.responseParser.ParseSetGopResponse(cgiResponse);
        }

        /// <summary>
        /// Shared by both public GetSettingsAsync overloads; the parameters decide whether one
        /// channel or no index is sent.
        /// </summary>
        private async Task<IReadOnlyDictionary<int, ZipStreamSettings>> GetSettingsAsync(
            BranenorDevice device,
            NameValueCollection requestParameters,
            CancellationToken ct)
        {
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/getstatus.cgi", requestParameters, ct);
            return this.responseParser.ParseGetStatusResponse(cgiResponse);
        }

        /// <summary>
        /// Used by both SetFpsModeAsync overloads; the reply goes to ParseSetFpsModeResponse.
        /// </summary>
        private async Task SetFpsModeAsync(
            BranenorDevice device,
            NameValueCollection requestParameters,
            CancellationToken ct)
        {
            string cgiResponse = await this.MakeCgiRequestAsync(device, "telvonex-cgi/zipstream/setfpsmode.cgi", requestParameters, ct);
            this.responseParser.ParseSetFpsModeResponse(cgiResponse);
        }

        /// <summary>
        /// Every CGI request in this class passes through here; ConfigureAwait(false) resumes
        /// without capturing the caller's synchronization context.
        /// </summary>
        private async Task<string> MakeCgiRequestAsync(
            BranenorDevice device,
            string cgiPath,
            NameValueCollection parameters,
            CancellationToken ct)
        {
            return await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
        }
    }
}
