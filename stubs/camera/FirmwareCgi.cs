// Camera stand-in: packagemanager.cgi (add-ons listed, installed from a multipart upload whose first
// line is the add-on's id, uninstalled, started, stopped by id and generation),
// admin/firmwareupgrade.cgi (multipart upload; type=factorydefault puts the parameters back to their
// start values), admin/firmwaremanagement.cgi (JSON: upgrade with an
// uploaded image, status, commit, rollback, purge), debug/debug.tgz (a real gzip'd tar of the
// device's log) and a motion stream (telvonex-cgi/motion/stream.cgi, one line an event). A firmware
// image here is its version text, e.g. "FW 11.0.1"; anything else is refused.
using System.Formats.Tar;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace Telvonex.Stubs.Camera;

public sealed class FirmwareState
{
    public string InactiveVersion;
    public bool Committed = true;
    public string LastUpgradeAt = "";
    public string LastUpgradeType;
    public List<string> MotionEvents = new() { "time=1;motion=1;window=0", "time=2;motion=0;window=0" };

    /// <summary>An installed add-on (packagemanager.cgi); installing an id again adds a generation.</summary>
    public sealed class AddOn
    {
        public string Id, VersionName = "1.0.0", State = "stopped";
        public int VersionCode = 100, Generation = 1;
    }

    public List<AddOn> AddOns = new() { new AddOn { Id = "com.example.counter", VersionName = "1.2.0", VersionCode = 120, State = "running" } };
}

public static class FirmwareCgi
{
    private const string VersionParameter = "root.Properties.Firmware.Version";

    public static void Map(WebApplication app)
    {
        app.MapPost("/telvonex-cgi/admin/firmwareupgrade.cgi", UpgradeAsync);
        app.MapPost("/telvonex-cgi/admin/firmwaremanagement.cgi", ManagementAsync);
        app.MapGet("/telvonex-cgi/debug/debug.tgz", DebugArchiveAsync);
        app.MapPost("/telvonex-cgi/packagemanager.cgi", PackageManagerAsync);
        app.MapGet("/telvonex-cgi/motion/stream.cgi", (HttpContext context, CameraState state) =>
            context.TextAsync(string.Join("\n", state.Feature<FirmwareState>().MotionEvents) + "\n"));
    }

    private static string ImageVersion(byte[] image)
    {
        string text = Encoding.UTF8.GetString(image).Trim();
        return text.StartsWith("FW ", StringComparison.Ordinal) ? text.Substring(3) : null;
    }

    private static async Task<(JsonObject Json, byte[] File)> ReadMultipartAsync(HttpContext context)
    {
        var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(context.Request.ContentType).Boundary).Value;
        var reader = new MultipartReader(boundary, context.Request.Body);
        JsonObject json = null;
        byte[] file = null;
        for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
        {
            using var buffer = new MemoryStream();
            await section.Body.CopyToAsync(buffer);
            if (section.ContentType?.StartsWith("application/json", StringComparison.Ordinal) == true)
            {
                json = JsonNode.Parse(buffer.ToArray()) as JsonObject;
            }
            else
            {
                file = buffer.ToArray();
            }
        }

        return (json, file);
    }

    private static async Task UpgradeAsync(HttpContext context, CameraState state)
    {
        var (_, file) = await ReadMultipartAsync(context);
        string version = file == null ? null : ImageVersion(file);
        if (version == null)
        {
            await context.TextAsync("Error: invalid firmware image");
            return;
        }

        var firmware = state.Feature<FirmwareState>();
        firmware.InactiveVersion = state.Parameters.Get(VersionParameter);
        firmware.LastUpgradeType = context.Request.Query["type"];
        if (firmware.LastUpgradeType == "factorydefault") state.Parameters.Reset(state.Options, _ => false);
        state.Parameters.Set(VersionParameter, version);
        await context.TextAsync("OK\r\nERASING OLD FILE SYSTEM\r\nUpgrade started.\r\n");
    }

    private static async Task ManagementAsync(HttpContext context, CameraState state)
    {
        var firmware = state.Feature<FirmwareState>();
        bool multipart = context.Request.ContentType?.StartsWith("multipart/", StringComparison.Ordinal) == true;
        JsonCgiRequest request;
        byte[] image = null;
        if (multipart)
        {
            var (json, file) = await ReadMultipartAsync(context);
            json ??= new JsonObject();
            request = new JsonCgiRequest { ApiVersion = (string)json["apiVersion"], Method = (string)json["method"], Params = json["params"] as JsonObject ?? new JsonObject(), Root = json };
            image = file;
        }
        else
        {
            request = await JsonCgiRequest.ReadAsync(context);
        }

        string active = state.Parameters.Get(VersionParameter);
        switch (request.Method)
        {
            case "upgrade":
                string version = image == null ? null : ImageVersion(image);
                if (version == null)
                {
                    await request.ErrorAsync(context, 415, "Invalid image");
                }
                else if (!firmware.Committed)
                {
                    await request.ErrorAsync(context, 412, "Uncommitted firmware");
                }
                else
                {
                    firmware.InactiveVersion = active;
                    firmware.Committed = (string)request.Params["autoCommit"] != "never";
                    firmware.LastUpgradeAt = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                    state.Parameters.Set(VersionParameter, version);
                    await request.DataAsync(context, new JsonObject { ["firmwareVersion"] = version });
                }

                break;
            case "status":
                await request.DataAsync(context, new JsonObject
                {
                    ["activeFirmwareVersion"] = active,
                    ["activeFirmwarePart"] = "A",
                    ["inactiveFirmwareVersion"] = firmware.InactiveVersion,
                    ["isCommitted"] = firmware.Committed,
                    ["lastUpgradeAt"] = firmware.LastUpgradeAt,
                });
                break;
            case "commit":
                firmware.Committed = true;
                await request.DataAsync(context, new JsonObject { ["firmwareVersion"] = active });
                break;
            case "rollback":
                if (firmware.InactiveVersion == null)
                {
                    await request.ErrorAsync(context, 400, "No firmware to roll back to");
                    break;
                }

                state.Parameters.Set(VersionParameter, firmware.InactiveVersion);
                firmware.InactiveVersion = active;
                firmware.Committed = true;
                await request.DataAsync(context, new JsonObject());
                break;
            case "purge":
                if (!firmware.Committed)
                {
                    await request.ErrorAsync(context, 412, "Uncommitted firmware");
                    break;
                }

                firmware.InactiveVersion = null;
                await request.DataAsync(context, new JsonObject());
                break;
            default:
                await request.ErrorAsync(context, 405, "Method not supported");
                break;
        }
    }

    private static async Task PackageManagerAsync(HttpContext context, CameraState state)
    {
        byte[] package = null;
        JsonCgiRequest request;
        if (context.Request.ContentType?.StartsWith("multipart/", StringComparison.Ordinal) == true)
        {
            (var json, package) = await ReadMultipartAsync(context);
            request = new JsonCgiRequest { ApiVersion = (string)json?["apiVersion"], Method = (string)json?["method"], Params = new JsonObject() };
        }
        else
        {
            request = await JsonCgiRequest.ReadAsync(context);
        }

        var firmware = state.Feature<FirmwareState>();
        JsonObject reply;
        lock (firmware)
        {
            reply = HandlePackage(request, package, firmware);
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }

    private static JsonObject HandlePackage(JsonCgiRequest request, byte[] package, FirmwareState firmware)
    {
        switch (request.Method)
        {
            case "getSupportedVersions":
                return request.Data(new JsonObject { ["apiVersions"] = new JsonArray("1.0") });
            case "getInfo":
                return request.Data(new JsonObject
                {
                    ["items"] = new JsonArray(firmware.AddOns.Select(a => (JsonNode)new JsonObject
                    {
                        ["generation"] = a.Generation, ["id"] = a.Id, ["versionName"] = a.VersionName, ["versionCode"] = a.VersionCode,
                        ["licenseName"] = "none", ["signedStatus"] = "signed", ["state"] = a.State,
                    }).ToArray()),
                });
            case "install":
                string newId = package == null ? null : Encoding.UTF8.GetString(package).Split('\n')[0].Trim();
                if (string.IsNullOrEmpty(newId)) return request.Error(4002, "Invalid package");
                var installed = new FirmwareState.AddOn { Id = newId, Generation = firmware.AddOns.Where(a => a.Id == newId).Select(a => a.Generation).DefaultIfEmpty(0).Max() + 1 };
                firmware.AddOns.Add(installed);
                return request.Data(new JsonObject { ["id"] = installed.Id, ["generation"] = installed.Generation });
            case "uninstall":
            case "start":
            case "stop":
                string id = (string)request.Params["id"];
                int? generation = (int?)request.Params["generation"];
                // Without a generation the highest one is meant.
                var addOn = firmware.AddOns.Where(a => a.Id == id && (generation == null || a.Generation == generation)).OrderByDescending(a => a.Generation).FirstOrDefault();
                if (addOn == null) return request.Error(4004, "Add-on not found: " + id);
                if (request.Method == "uninstall") firmware.AddOns.Remove(addOn);
                else addOn.State = request.Method == "start" ? "running" : "stopped";
                return request.Data(new JsonObject { ["id"] = addOn.Id, ["generation"] = addOn.Generation });
            default:
                return request.Error(4000, "Method does not exist");
        }
    }

    private static async Task DebugArchiveAsync(HttpContext context, CameraState state)
    {
        using var archive = new MemoryStream();
        using (var gzip = new GZipStream(archive, CompressionLevel.Fastest, leaveOpen: true))
        using (var tar = new TarWriter(gzip))
        {
            var entry = new PaxTarEntry(TarEntryType.RegularFile, "debug/messages.log")
            {
                DataStream = new MemoryStream(Encoding.UTF8.GetBytes("firmware " + state.Parameters.Get(VersionParameter) + "\nrestarts " + state.Feature<AdminState>().Restarts + "\n")),
            };
            tar.WriteEntry(entry);
        }

        context.Response.ContentType = "application/x-gzip";
        await context.Response.Body.WriteAsync(archive.ToArray());
    }
}
