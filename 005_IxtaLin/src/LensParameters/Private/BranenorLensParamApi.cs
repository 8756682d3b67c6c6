/*
 * Holds the relative paths for reading radial distortion and optical center lens parameters, plus
 * the schema-version parameter name shared by both.
 */
namespace IxtaLin.LensParameters.Private
{
    internal static class BranenorLensParamApi
    {
        // API path (without prefix and suffix).
        internal const string GetRadialDistortionParamsPath = "telvonex-cgi/lensparams/getradialdistortionparams.cgi";
        internal const string GetOpticalCenterParamsPath = "telvonex-cgi/lensparams/getopticalcenterparams.cgi";

        internal const string SchemaVersionParameter = "schemaversion";
    }
}
