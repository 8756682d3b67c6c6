// Camera stand-in: the on-screen controls application (local/telvonex-onscreencontrols/
// onscreencontrols.cgi: supported versions, languages, all features) and the CGI one of its features
// calls (telvonex-cgi/onscreencontrols/wiper.cgi), answered from FeatureControlState. Read by both
// client generations (DeviceFeatureControl, OnScreenControls), so a feature has no "vmsHint": one reads
// it as a string, the other as a list.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public sealed class FeatureControlState
{
    public int WiperSpeed;
    public int WiperRuns;
}

public static class FeatureControlCgi
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/local/telvonex-onscreencontrols/onscreencontrols.cgi", async (HttpContext context) =>
        {
            var request = await JsonCgiRequest.ReadAsync(context);
            switch (request.Method)
            {
                case "getSupportedVersions":
                    await request.DataAsync(context, new JsonObject { ["apiVersions"] = new JsonArray("1.0") });
                    break;
                case "languages":
                    await request.DataAsync(context, new JsonObject { ["languages"] = new JsonArray(new JsonObject { ["language"] = "English", ["locale"] = "en" }) });
                    break;
                case "getAllFeatures":
                    await request.DataAsync(context, new JsonObject
                    {
                        ["en"] = new JsonObject
                        {
                            ["name"] = "camera", ["niceName"] = "Camera", ["featureGroups"] = new JsonArray(),
                            ["features"] = new JsonArray(new JsonObject
                            {
                                ["name"] = "wiper", ["niceName"] = "Wiper", ["info"] = "Runs the wiper", ["response"] = true,
                                ["requestType"] = "GET", ["requestUrl"] = "/telvonex-cgi/onscreencontrols/wiper.cgi?action=start&speed={speed}",
                                ["user"] = new JsonArray("admin", "operator"),
                                ["parameters"] = new JsonObject
                                {
                                    ["speed"] = new JsonObject { ["type"] = "range", ["niceName"] = "Speed", ["min"] = 1, ["max"] = 3, ["step"] = 1, ["unit"] = "integer", ["defaultValue"] = "2" },
                                },
                            }),
                        },
                    });
                    break;
                default:
                    await request.ErrorAsync(context, 2102, "Method not supported");
                    break;
            }
        });
        app.MapGet("/telvonex-cgi/onscreencontrols/wiper.cgi", async (HttpContext context, CameraState state) =>
        {
            var arguments = await CgiRequest.ReadArgumentsAsync(context);
            if (arguments.Get("action") != "start" || !int.TryParse(arguments.Get("speed"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int speed) || speed < 1 || speed > 3)
            {
                await context.TextAsync("Error: invalid request");
                return;
            }

            var features = state.Feature<FeatureControlState>();
            features.WiperSpeed = speed;
            features.WiperRuns++;
            await context.TextAsync(new JsonObject { ["Value"] = "running at " + speed, ["VmsHint"] = "display", ["Type"] = "string" }.ToJsonString(), "application/json");
        });
    }
}
