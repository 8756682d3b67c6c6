// Camera stand-in: motion detection configuration, /local/vmd/control.cgi (VMD4) and
// telvonex-cgi/vmdlite/control.cgi (JSON: getConfiguration, setConfiguration with the configuration
// as an object or as a JSON string holding one, start/stop visual confirmation). A profile whose camera is not configured is refused with 100 (invalid arguments);
// more than 10 profiles with 102 (insufficient memory).
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class MotionDetectionCgi
{
    public sealed class State
    {
        public readonly Dictionary<string, JsonObject> Configurations = new();
        public int? ConfirmingProfile;
    }

    public static void Map(WebApplication app)
    {
        app.MapPost("/local/vmd/control.cgi", (HttpContext c, CameraState s) => HandleAsync(c, s, "vmd4"));
        app.MapPost("/telvonex-cgi/vmdlite/control.cgi", (HttpContext c, CameraState s) => HandleAsync(c, s, "vmdlite"));
    }

    private static async Task HandleAsync(HttpContext context, CameraState state, string application)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var vmd = state.Feature<State>();
        JsonObject reply;
        lock (vmd)
        {
            vmd.Configurations.TryAdd(application, new JsonObject { ["cameras"] = new JsonArray(new JsonObject { ["id"] = 1, ["active"] = true, ["rotation"] = 0 }), ["profiles"] = new JsonArray() });
            var configuration = vmd.Configurations[application];
            switch (request.Method)
            {
                case "getConfiguration":
                    reply = request.Data(configuration.DeepClone());
                    break;
                case "setConfiguration":
                    // VMD Lite's plain configuration comes as a JSON string that holds the configuration object.
                    var parameters = request.Root["params"] is JsonValue text && text.TryGetValue(out string json) ? ParseObject(json) : request.Params;
                    var cameras = (parameters?["cameras"] as JsonArray ?? new JsonArray()).Select(c => (int?)c?["id"]).ToHashSet();
                    var profiles = parameters?["profiles"] as JsonArray ?? new JsonArray();
                    if (parameters == null)
                    {
                        reply = request.Error(100, "Invalid arguments: the configuration is no JSON object");
                    }
                    else if (profiles.Count > 10)
                    {
                        reply = request.Error(102, "Insufficient memory for " + profiles.Count + " profiles");
                    }
                    else if (profiles.Any(p => !cameras.Contains((int?)p?["camera"])))
                    {
                        reply = request.Error(100, "Invalid arguments: profile camera not configured");
                    }
                    else
                    {
                        vmd.Configurations[application] = (JsonObject)parameters.DeepClone();
                        reply = request.Data(new JsonObject());
                    }

                    break;
                case "startVisualConfirmation":
                    int profile = (int?)request.Params["profile"] ?? -1;
                    bool known = configuration["profiles"] is JsonArray list && profile >= 0 && profile < list.Count;
                    reply = known ? request.Data(new JsonObject()) : request.Error(100, "Invalid arguments: profile " + profile);
                    if (known) vmd.ConfirmingProfile = profile;
                    break;
                case "stopVisualConfirmation":
                    vmd.ConfirmingProfile = null;
                    reply = request.Data(new JsonObject());
                    break;
                default:
                    reply = request.Error(101, "Method not supported");
                    break;
            }
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }

    private static JsonObject ParseObject(string json)
    {
        try
        {
            return JsonNode.Parse(json) as JsonObject;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
