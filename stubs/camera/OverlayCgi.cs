// Camera stand-in: transform-table.cgi (lens transform tables), dynamicoverlay.cgi (text overlays
// added, listed and removed), audiomixer.cgi (audio plugins, or an error with AudioMixerError's
// code when it is set), multideviceproperties (the devices behind this address), the fallback
// recording watchdog (local/ralnono_watchdog/ping.cgi) and aca.json (the camera assistant's version),
// answered from OverlayState.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public sealed class OverlayState
{
    public Dictionary<string, (string Description, string Table)> TransformTables = new()
    {
        ["wide"] = ("Wide angle lens", "0.0 0.0\n0.5 0.48\n1.0 0.93"),
    };

    public Dictionary<int, JsonObject> TextOverlays = new();
    public int NextOverlayId = 1;
    public List<string> AudioPlugins = new() { "equalizer", "compressor" };
    public int AudioMixerError;
    public List<(string Type, string Mac, string[] Addresses)> Devices = new() { ("camera", "AC:CC:8E:00:00:01", new[] { "127.0.0.1" }), ("speaker", "AC:CC:8E:00:00:02", new[] { "127.0.0.2" }) };
    public bool WatchdogInstalled = true;
    public int LastPingTimeout;
    public string AcaVersion = "2.1.0";
}

public static class OverlayCgi
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/telvonex-cgi/transform-table.cgi", TransformTableAsync);
        app.MapPost("/telvonex-cgi/dynamicoverlay/dynamicoverlay.cgi", OverlayAsync);
        app.MapPost("/telvonex-cgi/audiomixer.cgi", async (HttpContext context, CameraState state) =>
        {
            var request = await JsonCgiRequest.ReadAsync(context);
            if (request.Method != "getPluginsSettings")
            {
                await request.ErrorAsync(context, 2102, "Method not supported");
                return;
            }

            if (state.Feature<OverlayState>().AudioMixerError != 0)
            {
                await request.ErrorAsync(context, state.Feature<OverlayState>().AudioMixerError, "Internal error");
                return;
            }

            JsonArray Plugins() => new JsonArray(state.Feature<OverlayState>().AudioPlugins.Select(p => (JsonNode)new JsonObject { ["id"] = p, ["settings"] = new JsonObject { ["enabled"] = true } }).ToArray());
            await request.DataAsync(context, new JsonObject
            {
                ["devices"] = new JsonArray(new JsonObject { ["id"] = "0", ["plugins"] = Plugins(), ["outputs"] = new JsonArray(), ["inputs"] = new JsonArray() }),
            });
        });
        app.MapPost("/telvonex-cgi/multideviceproperties/getbaseproperties.cgi", async (HttpContext context, CameraState state) =>
        {
            var arguments = await CgiRequest.ReadArgumentsAsync(context);
            XNamespace ns = "http://www.telvonex.com/vapix/http_cgi/multidevice1";
            if (arguments.Get("schemaversion") != "1")
            {
                await context.TextAsync(new XElement(ns + "MultiDeviceResponse", new XElement(ns + "GeneralError", new XElement(ns + "ErrorCode", 2))).ToString(), "text/xml");
                return;
            }

            await context.TextAsync(new XElement(ns + "MultiDeviceResponse",
                new XElement(ns + "GetBasePropertiesSuccess",
                    state.Feature<OverlayState>().Devices.Select(d => new XElement(ns + "DeviceBaseData",
                        new XElement(ns + "DeviceType", d.Type),
                        new XElement(ns + "DeviceMAC", d.Mac),
                        new XElement(ns + "Addresses", d.Addresses.Select(a => new XElement(ns + "Address", a))))))).ToString(), "text/xml");
        });
        app.MapPost("/local/ralnono_watchdog/ping.cgi", async (HttpContext context, CameraState state) =>
        {
            var overlay = state.Feature<OverlayState>();
            if (!overlay.WatchdogInstalled)
            {
                context.Response.StatusCode = 404;
                return;
            }

            var arguments = await CgiRequest.ReadArgumentsAsync(context);
            bool valid = int.TryParse(arguments.Get("timeout"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int timeout) && timeout > 0;
            overlay.LastPingTimeout = valid ? timeout : overlay.LastPingTimeout;
            await context.TextAsync(valid ? "Success" : "Error: invalid timeout");
        });
        app.MapGet("/aca.json", (HttpContext context, CameraState state) =>
            context.TextAsync(new JsonObject { ["Version"] = state.Feature<OverlayState>().AcaVersion }.ToJsonString(), "application/json"));
    }

    private static async Task TransformTableAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var tables = state.Feature<OverlayState>().TransformTables;
        switch (request.Method)
        {
            case "getSupportedVersions":
                await request.DataAsync(context, new JsonObject { ["apiVersions"] = new JsonArray("1.0") });
                break;
            case "listTables":
                await request.DataAsync(context, new JsonObject { ["items"] = new JsonArray(tables.Select(t => (JsonNode)new JsonObject { ["id"] = t.Key, ["description"] = t.Value.Description }).ToArray()) });
                break;
            case "getTable":
                string id = (string)request.Params["id"];
                if (id == null || !tables.TryGetValue(id, out var table))
                {
                    await request.ErrorAsync(context, 2104, "No table " + id);
                    break;
                }

                await request.DataAsync(context, new JsonObject { ["id"] = id, ["table"] = table.Table });
                break;
            default:
                await request.ErrorAsync(context, 2102, "Method not supported");
                break;
        }
    }

    private static async Task OverlayAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var overlay = state.Feature<OverlayState>();
        switch (request.Method)
        {
            case "list":
                await request.DataAsync(context, new JsonObject { ["textOverlays"] = new JsonArray(overlay.TextOverlays.Values.Select(o => o.DeepClone()).ToArray()) });
                break;
            case "addText":
                if (string.IsNullOrEmpty((string)request.Params["text"]))
                {
                    await request.ErrorAsync(context, 200, "Parameter text is missing");
                    break;
                }

                int id = overlay.NextOverlayId++;
                int camera = (int?)request.Params["camera"] ?? 1;
                overlay.TextOverlays[id] = new JsonObject
                {
                    ["camera"] = camera, ["fontSize"] = (int?)request.Params["fontSize"] ?? 32, ["identity"] = id,
                    ["position"] = request.Params["position"]?.DeepClone() ?? "topLeft", ["text"] = (string)request.Params["text"],
                    ["textColor"] = (string)request.Params["textColor"] ?? "white", ["textBGColor"] = (string)request.Params["textBGColor"] ?? "transparent",
                };
                await request.DataAsync(context, new JsonObject { ["camera"] = camera, ["identity"] = id });
                break;
            case "remove":
                int removed = (int?)request.Params["identity"] ?? 0;
                if (!overlay.TextOverlays.Remove(removed))
                {
                    await request.ErrorAsync(context, 302, "Invalid identity");
                    break;
                }

                await request.DataAsync(context, new JsonObject());
                break;
            default:
                await request.ErrorAsync(context, 103, "Method not supported");
                break;
        }
    }
}
