// Camera stand-in: telvonex-cgi/lensparams/get{radialdistortion,opticalcenter}params.cgi (schema 1):
// the lens's radial distortion coefficients, and its optical centre in polar coordinates (R, Theta in degrees).
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;

namespace Telvonex.Stubs.Camera;

/// <summary>
/// Both POST endpoints render the current fields of the State that CameraState.Feature returns, as
/// XML in one namespace.
/// </summary>
public static class LensParamsCgi
{
    public sealed class State
    {
        public double CoeffX = -0.31, CoeffY = 0.12, CoeffZ = -0.02;
        public double R = 12.5, Theta = 90;
    }

    private static readonly XNamespace Ns = "http://www.telvonex.com/branenor/http_cgi/lensparams1";

    public static void Map(WebApplication app)
    {
        app.MapPost("/telvonex-cgi/lensparams/getradialdistortionparams.cgi", (CameraState state) =>
        {
            var lens = state.Feature<State>();
            return Results.Text(new XElement(Ns + "LensParamsResponse", new XAttribute("SchemaVersion", "1.0"),
                new XElement(Ns + "GetRadialDistortionParamsSuccess", new XElement(Ns + "RadialDistortionCoeff",
                    new XElement(Ns + "CoeffX", lens.CoeffX), new XElement(Ns + "CoeffY", lens.CoeffY), new XElement(Ns + "CoeffZ", lens.CoeffZ)))).ToString(), "text/xml");
        });
        app.MapPost("/telvonex-cgi/lensparams/getopticalcenterparams.cgi", (CameraState state) =>
        {
            var lens = state.Feature<State>();
            return Results.Text(new XElement(Ns + "LensParamsResponse", new XAttribute("SchemaVersion", "1.0"),
                new XElement(Ns + "GetOpticalCenterParamsSuccess", new XElement(Ns + "CoordinateData",
                    new XElement(Ns + "R", lens.R), new XElement(Ns + "Theta", lens.Theta)))).ToString(), "text/xml");
        });
    }
}
