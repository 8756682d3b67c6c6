// Camera stand-in: siren_and_light.cgi (profiles, start, stop), upnp.cgi (UPnP configuration),
// lightcontrol.cgi (light level and check), smtptest.cgi (an SMTP test needs a mail server and a
// recipient), axisns.cgi (name service registration), res_finder.cgi (privacy mask
// resolution) and virtualinput/getschemaversions.cgi, answered from MiscState.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public sealed class MiscState
{
    public List<string> SirenProfiles = new() { "Alarm", "Doorbell" };
    public HashSet<string> RunningProfiles = new();
    public bool UpnpEnabled = true;
    public string UpnpFriendlyName = "Stand-in camera";
    public int LightLevel;
    public List<string> SentTestMails = new();
    public bool NameServiceRegistered;
    public string PrivacyMaskResolution = "1920x1080";

    /// <summary>Virtual input schema versions: a version number, or a major and minor version; deprecated or not.</summary>
    public List<(string Number, string Major, string Minor, bool Deprecated)> VirtualInputSchemaVersions = new() { (null, "1", "0", true), ("1.1", null, null, false) };
}

public static class MiscCgi
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/telvonex-cgi/siren_and_light.cgi", SirenAndLightAsync);
        app.MapPost("/telvonex-cgi/upnp.cgi", UpnpAsync);
        app.MapPost("/telvonex-cgi/lightcontrol.cgi", LightControlAsync);
        app.MapGet("/telvonex-cgi/smtptest.cgi", SmtpTestAsync);
        app.MapGet("/telvonex-cgi/axisns.cgi", NameServiceAsync);
        app.MapGet("/telvonex-cgi/virtualinput/getschemaversions.cgi", (HttpContext context, CameraState state) =>
        {
            XNamespace ns = "http://www.telvonex.com/vapix/http_cgi/virtualinput1";
            var versions = state.Feature<MiscState>().VirtualInputSchemaVersions.Select(v => new XElement(ns + "SchemaVersion",
                v.Number != null
                    ? new object[] { new XElement(ns + "VersionNumber", v.Number), new XElement(ns + "Depricated", v.Deprecated ? "true" : "false") }
                    : new object[] { new XElement(ns + "MajorVersion", v.Major), new XElement(ns + "MinorVersion", v.Minor), new XElement(ns + "Deprecated", v.Deprecated ? "true" : "false") }));
            return context.TextAsync(new XElement(ns + "VirtualInputResponse", new XAttribute("SchemaVersion", "1.0"),
                new XElement(ns + "Success", new XElement(ns + "GetSchemaVersionsSuccess", versions))).ToString(), "text/xml");
        });
        app.MapGet("/telvonex-cgi/res_finder.cgi", async (HttpContext context, CameraState state) =>
        {
            var arguments = await CgiRequest.ReadArgumentsAsync(context);
            await context.TextAsync(arguments.Get("action") == "privacy_mask_resolution" ? state.Feature<MiscState>().PrivacyMaskResolution + "\n" : "Error: unknown action\n");
        });
    }

    private static async Task SirenAndLightAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var misc = state.Feature<MiscState>();
        string profile = (string)request.Params["profile"];
        switch (request.Method)
        {
            case "getProfiles":
                await request.DataAsync(context, new JsonObject { ["profiles"] = new JsonArray(misc.SirenProfiles.Select(p => (JsonNode)new JsonObject { ["name"] = p }).ToArray()) });
                break;
            case "start":
            case "stop":
                if (profile == null)
                {
                    await request.ErrorAsync(context, 2103, "Required parameter missing");
                }
                else if (!misc.SirenProfiles.Contains(profile))
                {
                    await request.ErrorAsync(context, 1202, "Requested profile is invalid");
                }
                else
                {
                    if (request.Method == "start")
                    {
                        misc.RunningProfiles.Add(profile);
                    }
                    else
                    {
                        misc.RunningProfiles.Remove(profile);
                    }

                    await request.DataAsync(context, new JsonObject());
                }

                break;
            default:
                await request.ErrorAsync(context, 2102, "Method not supported");
                break;
        }
    }

    private static async Task UpnpAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var misc = state.Feature<MiscState>();
        switch (request.Method)
        {
            case "getUPnPInfo":
                await request.DataAsync(context, new JsonObject { ["enabled"] = misc.UpnpEnabled, ["friendlyName"] = misc.UpnpFriendlyName });
                break;
            case "setUPnPConfiguration":
                if (request.Params["enabled"] == null)
                {
                    await request.ErrorAsync(context, 4003, "Missing parameters");
                    break;
                }

                misc.UpnpEnabled = (bool)request.Params["enabled"];
                misc.UpnpFriendlyName = (string)request.Params["friendlyName"] ?? misc.UpnpFriendlyName;
                await request.DataAsync(context, new JsonObject());
                break;
            case "getSupportedVersions":
                await request.DataAsync(context, new JsonObject { ["apiVersions"] = new JsonArray("1.0", "1.1") });
                break;
            default:
                await request.ErrorAsync(context, 4000, "Method does not exist");
                break;
        }
    }

    private static async Task LightControlAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        var misc = state.Feature<MiscState>();
        if (arguments.Get("check") is string source)
        {
            await context.TextAsync(source + "=" + misc.LightLevel.ToString(CultureInfo.InvariantCulture) + "\n");
        }
        else if (int.TryParse(arguments.Get("action"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int level) && level >= 0 && level <= 100)
        {
            misc.LightLevel = level;
            await context.TextAsync("OK\n");
        }
        else
        {
            await context.TextAsync("Error: invalid light level\n");
        }
    }

    private static async Task SmtpTestAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        string server = arguments.Get("mailserver");
        string to = arguments.Get("to");
        if (string.IsNullOrWhiteSpace(server) || string.IsNullOrWhiteSpace(to))
        {
            // The device answers an SMTP test it could not send with an empty body.
            await context.TextAsync(string.Empty);
            return;
        }

        state.Feature<MiscState>().SentTestMails.Add(to + " via " + server);
        await context.TextAsync("Test email sent to " + to + "\n");
    }

    private static async Task NameServiceAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        var misc = state.Feature<MiscState>();
        switch (arguments.Get("action"))
        {
            case "add":
                misc.NameServiceRegistered = true;
                await context.TextAsync("OK\n");
                break;
            case "remove" when misc.NameServiceRegistered:
                misc.NameServiceRegistered = false;
                await context.TextAsync("OK\n");
                break;
            default:
                await context.TextAsync("Error: the device is not registered\n");
                break;
        }
    }
}
