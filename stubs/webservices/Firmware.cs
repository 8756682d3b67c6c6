// STAND-IN (see Program.cs): the firmware services. Their catalogue is the firmware directory: an image is the file
// named by its id, and "<id>.txt" beside it describes it as "<hardware id> <version>". Served: the CDN (images by id),
// the new firmware API's list (Bearer key), and the legacy service's product list and downloads, signed with OAuth or,
// by the thin-wizard CGI, with a known user's name and the MD5 of the password.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Telvonex.Stubs.WebServices;

public record FirmwareEntry(int Id, string HardwareId, Version Version);

public static class Firmware
{
    private const string ImagePath = "/firmwares/";

    public static void Map(WebApplication app, StandInOptions options, State state)
    {
        app.MapGet(ImagePath + "{id:int}", (int id) => Image(options, ImagePath + id));

        // The new API: one page of the entries of the asked hardware ids (all without one), sorted by id.
        app.MapGet("/firmwares", (HttpRequest r, int page, int size) =>
        {
            if (!r.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.Ordinal))
            {
                return Results.Json(new JsonObject { ["status"] = "401", ["error"] = "Unauthorized", ["message"] = "No API key", ["path"] = r.Path.Value }, statusCode: 401);
            }

            var hardwareIds = r.Query["hwId"];
            var all = Catalogue(options);
            var content = all.Where(f => hardwareIds.Count == 0 || hardwareIds.Contains(f.HardwareId)).OrderBy(f => f.Id)
                             .Skip((int)Math.Min((long)page * size, int.MaxValue)).Take(size)
                             .Select(f => (JsonNode)new JsonObject
                             {
                                 ["id"] = f.Id, ["hardwares"] = new JsonArray(new JsonObject { ["hwId"] = f.HardwareId }), ["version"] = f.Version.ToString(),
                                 ["path"] = $"{r.Scheme}://{r.Host}{ImagePath}{f.Id}",
                                 ["isLatest"] = f.Version == all.Where(o => o.HardwareId == f.HardwareId).Max(o => o.Version)
                             });
            return Results.Json(new JsonObject { ["content"] = new JsonArray(content.ToArray()) });
        });

        // The legacy service, signed with OAuth (checked before these run).
        app.MapPost("/core/ci/boxdesc_xml.php", () => Results.Text(BoxDescription(options).ToString(), "text/xml"));
        app.MapGet("/core/ci/firmware.php", (string URL) => Image(options, URL));

        // The legacy thin-wizard CGI: p is the MD5 of the password of user e, u the file under /pub_soft.
        app.MapMethods("/techsup/thinwizard.php", new[] { "GET", "POST" }, (string p, string e, string u) =>
        {
            bool known;
            lock (state) known = state.Accounts.TryGetValue(e, out var password) && Convert.ToHexStringLower(MD5.HashData(Encoding.ASCII.GetBytes(password))) == p;
            if (!known) return Results.Unauthorized();
            return u == "/pub_soft/thinwzrd/boxdesc.xml" ? Results.Text(BoxDescription(options).ToString(), "text/xml") : Image(options, u.Replace("/pub_soft", ""));
        });
    }

    private static List<FirmwareEntry> Catalogue(StandInOptions options) =>
        Directory.EnumerateFiles(options.FirmwareDirectory, "*.txt")
                 .Select(file => (Id: Path.GetFileNameWithoutExtension(file), Words: File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
                 .Where(f => int.TryParse(f.Id, out _) && f.Words.Length == 2 && Version.TryParse(f.Words[1], out _))
                 .Select(f => new FirmwareEntry(int.Parse(f.Id), f.Words[0], Version.Parse(f.Words[1]))).ToList();

    /// <summary>The legacy product list: the camera servers, one box model a hardware id, each with its firmware.</summary>
    private static XElement BoxDescription(StandInOptions options) =>
        new("boxdesc", new XElement("boxtype", new XAttribute("name", "CameraServer"),
            Catalogue(options).GroupBy(f => f.HardwareId).Select(g => new XElement("boxmodel", new XAttribute("name", g.Key),
                g.Select(f => new XElement("software", new XAttribute("revision", f.Version), new XAttribute("fileurl", ImagePath + f.Id)))))));

    private static IResult Image(StandInOptions options, string fileUrl)
    {
        var id = fileUrl?.StartsWith(ImagePath, StringComparison.Ordinal) == true && int.TryParse(fileUrl.Substring(ImagePath.Length), out var n) ? n : -1;
        var file = Path.Combine(options.FirmwareDirectory, id.ToString());
        return id >= 0 && File.Exists(file) ? Results.File(Path.GetFullPath(file), "application/octet-stream") : Results.NotFound();
    }
}
