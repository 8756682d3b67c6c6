// Camera stand-in: the first decoder API (1.0), telvonex-cgi/decoder.cgi: getCapabilities and
// setViewConfiguration. A view segment naming a pane or stream that the configuration does not hold
// is reported in "errors" (211 illegal pane id, 500 illegal stream id) with its view and stream ids.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class DecoderV1Cgi
{
    public sealed class State
    {
        public long ConfigurationId;
        public JsonObject Configuration;
    }

    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/decoder.cgi", async (HttpContext context, CameraState state) =>
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var decoder = state.Feature<State>();
        var reply = new JsonObject { ["apiVersion"] = request.ApiVersion, ["method"] = request.Method };
        var errors = new JsonArray();
        lock (decoder)
        {
            switch (request.Method)
            {
                case "getCapabilities":
                    reply["data"] = new JsonObject
                    {
                        ["audioCodecs"] = new JsonArray("aac"), ["videoCodecs"] = new JsonArray("h264", "h265"),
                        ["overlappingPanes"] = false, ["resolution"] = "1920x1080", ["maxStreams"] = 16,
                    };
                    break;
                case "setViewConfiguration":
                    var p = request.Params;
                    var panes = (p["panes"] as JsonArray ?? new JsonArray()).Select(x => (int?)x?["paneId"]).ToHashSet();
                    var streams = (p["streams"] as JsonArray ?? new JsonArray()).Select(x => (int?)x?["streamId"]).ToHashSet();
                    foreach (var view in (p["views"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        foreach (var segment in (view["segments"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        {
                            if (!panes.Contains((int?)segment["pane"]))
                                errors.Add(new JsonObject { ["code"] = 211, ["message"] = "Illegal pane id", ["viewId"] = view["viewId"]?.DeepClone(), ["streamId"] = segment["stream"]?.DeepClone() });
                            if (!streams.Contains((int?)segment["stream"]))
                                errors.Add(new JsonObject { ["code"] = 500, ["message"] = "Illegal stream id", ["viewId"] = view["viewId"]?.DeepClone(), ["streamId"] = segment["stream"]?.DeepClone() });
                        }
                    }

                    if (errors.Count == 0)
                    {
                        decoder.Configuration = (JsonObject)p.DeepClone();
                        reply["data"] = new JsonObject { ["configurationId"] = ++decoder.ConfigurationId };
                    }

                    break;
                default:
                    errors.Add(new JsonObject { ["code"] = 200, ["message"] = "Unknown method" });
                    break;
            }
        }

        reply["errors"] = errors;
        await JsonCgiRequest.WriteAsync(context, reply);
    });
}
