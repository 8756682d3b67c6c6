/*
 * Reads a device's lens calibration by sending two CGI posts in sequence, one for radial
 * distortion and one for optical center, each with parameters from the request builder. The two
 * response texts then go to their own parsers, and the two partial results are merged into one
 * LensParam. Neither parse runs until both posts have returned. A failure in either request or
 * either parse throws, and no partial result is returned.
 */
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Cgi;

namespace IxtaLin.LensParameters.Private
{
    internal class LensParamClient : ILensParamClient
    {
        public LensParamClient(ICgiClient cgiClient, IRequestBuilder requestBuilder,
            IResponseParserRadialDistortion responseParserRadialDistortion,
            IResponseParserOpticalCenter responseParserOpticalCenter)
        {
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParserRadialDistortion = responseParserRadialDistortion;
            this.responseParserOpticalCenter = responseParserOpticalCenter;
        }

        public async Task<LensParam> GetLensParamAsync(BranenorDevice device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            var cgiParametersRadialDist = requestBuilder.MakeCgiParametersForGetRadialDistortionParams();
            var cgiParametersOpticalCenter = requestBuilder.MakeCgiParametersForGetOpticalCenterParams();

            // The optical center post starts only after this one completes, and the same token
            // cancels both.
            string responseRadialDistortion = await cgiClient.PostStringAsync(device, GetRadialDistortionParamsCgiPath, cgiParametersRadialDist, ct, null, true);
            string responseOpticalCenter = await cgiClient.PostStringAsync(device, GetOpticalCenterParamsCgiPath, cgiParametersOpticalCenter, ct, null, true);

            // Parsing happens only after both responses arrive, so a malformed radial response is
            // reported after the second request has already been made.
            var radialDistortion = responseParserRadialDistortion.ParseGetRadialDistortionParamsResponse(responseRadialDistortion);
            var opticalCenter = responseParserOpticalCenter.ParseGetOpticalCenterParamsResponse(responseOpticalCenter);

            var lensparam = new LensParam(radialDistortion.RadialDistortionX, radialDistortion.RadialDistortionY, radialDistortion.RadialDistortionZ, opticalCenter.OpticalCenterX, opticalCenter.OpticalCenterY);
            return lensparam;
        }

        private const string GetRadialDistortionParamsCgiPath = "telvonex-cgi/lensparams/getradialdistortionparams.cgi";
        private const string GetOpticalCenterParamsCgiPath = "telvonex-cgi/lensparams/getopticalcenterparams.cgi";

        private readonly ICgiClient cgiClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParserRadialDistortion responseParserRadialDistortion;
        private readonly IResponseParserOpticalCenter responseParserOpticalCenter;
    }
}
