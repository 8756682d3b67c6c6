// Camera stand-in: JSON device services: capturemode.cgi (capture modes), branenor/call (SIP call
// statuses, terminate), mqtt/client.cgi (MQTT client configuration, activation, status),
// mdnssd.cgi (mDNS-SD configuration), oak.cgi (the owner authentication key) and
// remoteservice.cgi (remote service state and proxy), answered from ServicesState.
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public sealed class ServicesState
{
    public sealed class Call
    {
        public string State = "Active";
        public string Direction = "Incoming";
        public string Remote = "sip:door@10.0.0.9";
    }

    public List<(int Id, string Description)> CaptureModes = new() { (0, "1920x1080 30 fps"), (1, "2560x1440 25 fps") };
    public int CaptureMode;
    public Dictionary<string, Call> Calls = new() { ["call-1"] = new Call() };
    public JsonObject MqttConfig;
    public bool MqttActive;
    public bool MdnssdEnabled = true;
    public string FriendlyName = "Stand-in camera";
    public string Oak = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
    public string RemoteServiceState = "disabled";
    public JsonObject Proxy;
}

public static class ServicesCgi
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/telvonex-cgi/capturemode.cgi", CaptureModeAsync);
        app.MapPost("/branenor/call", CallAsync);
        app.MapPost("/telvonex-cgi/mqtt/client.cgi", MqttAsync);
        app.MapPost("/telvonex-cgi/mdnssd.cgi", MdnssdAsync);
        app.MapPost("/telvonex-cgi/oak.cgi", OakAsync);
        app.MapPost("/telvonex-cgi/remoteservice.cgi", RemoteServiceAsync);
    }

    private static Task VersionsAsync(HttpContext context, JsonCgiRequest request) =>
        request.DataAsync(context, new JsonObject { ["apiVersions"] = new JsonArray("1.0") });

    private static async Task CaptureModeAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var services = state.Feature<ServicesState>();
        if (request.Method != "getCaptureModes")
        {
            await request.ErrorAsync(context, 4000, "Method does not exist");
            return;
        }

        await request.DataAsync(context, new JsonArray(new JsonObject
        {
            ["channel"] = 0,
            ["captureMode"] = new JsonArray(services.CaptureModes.Select(m => (JsonNode)new JsonObject
            {
                ["captureModeId"] = m.Id, ["enabled"] = m.Id == services.CaptureMode, ["description"] = m.Description,
            }).ToArray()),
        }));
    }

    private static async Task CallAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var calls = state.Feature<ServicesState>().Calls;
        switch (request.Method)
        {
            case "axcall:GetCallStatuses":
                var ids = (request.Root["CallId"] as JsonArray)?.Select(i => (string)i).ToList();
                await request.DataAsync(context, new JsonObject
                {
                    ["CallStatus"] = new JsonArray(calls.Where(c => ids == null || ids.Contains(c.Key)).Select(c => (JsonNode)new JsonObject
                    {
                        // Source, StartTime, DeviceURI and CallType are the same fixed strings for
                        // every call, where a device would report each call's own values.
                        ["CallId"] = c.Key, ["Source"] = "sip", ["CallState"] = c.Value.State, ["CallStateReason"] = "",
                        ["StartTime"] = "2026-12-13T10:00:00Z", ["Direction"] = c.Value.Direction, ["DeviceURI"] = "sip:camera@127.0.0.1",
                        ["RemoteURI"] = c.Value.Remote, ["CallType"] = "audio",
                    }).ToArray()),
                });
                break;
            case "axcall:TerminateCall":
                string id = (string)request.Root["CallId"];
                if (id == null || !calls.TryGetValue(id, out var call))
                {
                    await request.ErrorAsync(context, 2104, "No such call");
                    break;
                }

                call.State = "Terminated";
                await request.DataAsync(context, new JsonObject());
                break;
            default:
                await request.ErrorAsync(context, 2102, "Method not supported");
                break;
        }
    }

    private static async Task MqttAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var services = state.Feature<ServicesState>();
        switch (request.Method)
        {
            case "configureClient":
                if (string.IsNullOrEmpty((string)request.Params["server"]?["host"]))
                {
                    await request.ErrorAsync(context, 2103, "server.host is required");
                    break;
                }

                services.MqttConfig = (JsonObject)request.Params.DeepClone();
                services.MqttConfig.Remove("password");
                await request.DataAsync(context, new JsonObject());
                break;
            case "activateClient":
            case "deactivateClient":
                if (services.MqttConfig == null)
                {
                    await request.ErrorAsync(context, 2104, "The client is not configured");
                    break;
                }

                services.MqttActive = request.Method == "activateClient";
                await request.DataAsync(context, new JsonObject());
                break;
            case "getClientStatus":
                await request.DataAsync(context, new JsonObject
                {
                    ["status"] = new JsonObject { ["state"] = services.MqttActive ? "active" : "inactive", ["connectionStatus"] = services.MqttActive ? "connected" : "disconnected" },
                    ["config"] = services.MqttConfig?.DeepClone(),
                });
                break;
            case "getSupportedVersions":
                await VersionsAsync(context, request);
                break;
            default:
                await request.ErrorAsync(context, 2102, "Method not supported");
                break;
        }
    }

    private static async Task MdnssdAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var services = state.Feature<ServicesState>();
        switch (request.Method)
        {
            case "getMdnssdInfo":
                await request.DataAsync(context, new JsonObject { ["enabled"] = services.MdnssdEnabled, ["friendlyName"] = services.FriendlyName });
                break;
            case "setMdnssdConfiguration":
                string name = (string)request.Params["friendlyName"];
                if (string.IsNullOrWhiteSpace(name))
                {
                    await request.ErrorAsync(context, 4004, "Invalid parameters");
                    break;
                }

                services.MdnssdEnabled = (bool?)request.Params["enabled"] ?? services.MdnssdEnabled;
                services.FriendlyName = name;
                await request.DataAsync(context, new JsonObject());
                break;
            case "getSupportedVersions":
                await VersionsAsync(context, request);
                break;
            default:
                await request.ErrorAsync(context, 4000, "Method does not exist");
                break;
        }
    }

    private static async Task OakAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        switch (request.Method)
        {
            case "getOAK":
                await request.DataAsync(context, new JsonObject { ["oak"] = state.Feature<ServicesState>().Oak });
                break;
            case "getSupportedVersions":
                await VersionsAsync(context, request);
                break;
            default:
                await request.ErrorAsync(context, 2102, "Method does not exist");
                break;
        }
    }

    private static async Task RemoteServiceAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var services = state.Feature<ServicesState>();
        switch (request.Method)
        {
            case "setConfig":
                string value = (string)request.Params["state"];
                if (value is not ("enabled" or "disabled" or "oneclick"))
                {
                    await request.ErrorAsync(context, 1000, "Invalid parameter");
                    break;
                }

                services.RemoteServiceState = value;
                await request.DataAsync(context, new JsonObject());
                break;
            case "setProxy":
                if (request.Params["server"] == null || request.Params["port"] == null)
                {
                    await request.ErrorAsync(context, 4001, "Key not found");
                    break;
                }

                services.Proxy = (JsonObject)request.Params.DeepClone();
                await request.DataAsync(context, new JsonObject());
                break;
            case "getSupportedVersions":
                await VersionsAsync(context, request);
                break;
            default:
                await request.ErrorAsync(context, 8002, "Generic error");
                break;
        }
    }
}
