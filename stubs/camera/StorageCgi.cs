// Camera stand-in: the device's local storage: telvonex-cgi/record/{list,stop,remove}.cgi and
// telvonex-cgi/disks/{list,mount,format,job}.cgi and disks/properties/*.cgi (encryption, clean-up
// age, required file system), over an in-memory disk and its recordings.
// Jobs (mount, unmount, format) finish at once: the first progress poll reports 100.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class StorageCgi
{
    public sealed class Recording
    {
        public string Id, DiskId, EventId, Type, Source = "1";
        public DateTime Start;
        public DateTime? Stop;
    }

    public sealed class Disk
    {
        public string Id, Name, FileSystem = "ext4", RequiredFileSystem = "none", Status = "OK", Passphrase;
        public bool Mounted = true;
        public int CleanupMaxAge = 7;
        public long TotalSize = 31166976, FreeSize = 28000000;
    }

    public sealed class State
    {
        public readonly List<Disk> Disks = new() { new Disk { Id = "SD_DISK", Name = "SD card" } };
        public readonly List<Recording> Recordings = new()
        {
            new Recording { Id = "20261201_100000_A1B2_ACCC8E000001", DiskId = "SD_DISK", Type = "continuous", Start = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc) },
            new Recording { Id = "20261130_080000_C3D4_ACCC8E000001", DiskId = "SD_DISK", Type = "triggered", EventId = "motion-1", Start = new DateTime(2026, 11, 30, 8, 0, 0, DateTimeKind.Utc), Stop = new DateTime(2026, 11, 30, 8, 5, 0, DateTimeKind.Utc) },
        };
        public readonly List<XElement> Jobs = new();
        public int NextJobId = 1;
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("/telvonex-cgi/record/list.cgi", ListRecordings);
        app.MapGet("/telvonex-cgi/record/stop.cgi", (HttpContext c, CameraState s) => Command(c, s, "stop"));
        app.MapGet("/telvonex-cgi/record/remove.cgi", (HttpContext c, CameraState s) => Command(c, s, "remove"));
        app.MapGet("/telvonex-cgi/disks/list.cgi", ListDisks);
        app.MapGet("/telvonex-cgi/disks/mount.cgi", (HttpContext c, CameraState s) => StartJob(c, s, c.Request.Query["action"]));
        app.MapGet("/telvonex-cgi/disks/format.cgi", (HttpContext c, CameraState s) => StartJob(c, s, "format"));
        app.MapGet("/telvonex-cgi/disks/job.cgi", Job);
        app.MapGet("/telvonex-cgi/disks/properties/{call}.cgi", Properties);
        app.MapGet("/telvonex-cgi/disks/getcapabilities.cgi", Capabilities);
        app.MapGet("/telvonex-cgi/disks/gethealth.cgi", Health);
    }

    private static string Time(DateTime? time) => time?.ToString("yyyy-MM-ddTHH:mm:ssZ") ?? string.Empty;

    private static IResult Xml(XElement root) => Results.Text(new XDocument(root).ToString(), "text/xml");

    private static IResult ListRecordings(HttpContext context, CameraState state)
    {
        var storage = state.Feature<State>();
        var query = context.Request.Query;
        lock (storage)
        {
            IEnumerable<Recording> found = storage.Recordings;
            if (query["listentity"] == "eventid")
            {
                return Xml(new XElement("root", new XElement("eventids",
                    found.Where(r => r.EventId != null).Select(r => new XElement("eventid", r.EventId)))));
            }

            string id = query["recordingid"].FirstOrDefault() ?? "all";
            if (id != "all")
            {
                found = found.Where(r => r.Id == id);
            }

            if (query.ContainsKey("diskid") && query["diskid"] != "all")
            {
                found = found.Where(r => r.DiskId == query["diskid"]);
            }

            // starttime: the recordings still going on at (or ending after) that time.
            if (DateTime.TryParse(query["starttime"], null, System.Globalization.DateTimeStyles.AdjustToUniversal, out DateTime at))
            {
                found = found.Where(r => r.Stop == null || r.Stop >= at);
            }

            var list = found.ToList();
            return Xml(new XElement("root", new XElement("recordings",
                new XAttribute("totalnumberofrecordings", list.Count), new XAttribute("numberofrecordings", list.Count),
                list.Select(r => new XElement("recording",
                    new XAttribute("diskid", r.DiskId), new XAttribute("recordingid", r.Id),
                    new XAttribute("starttime", Time(r.Start)), new XAttribute("starttimelocal", Time(r.Start)),
                    new XAttribute("stoptime", Time(r.Stop)), new XAttribute("stoptimelocal", Time(r.Stop)),
                    new XAttribute("recordingtype", r.Type), new XAttribute("eventid", r.EventId ?? string.Empty),
                    new XAttribute("eventtrigger", r.EventId == null ? string.Empty : "motion"),
                    new XAttribute("recordingstatus", r.Stop == null ? "recording" : "completed"),
                    new XAttribute("source", r.Source), new XAttribute("locked", "No"),
                    new XElement("video", new XAttribute("mimetype", "video/x-h264"), new XAttribute("width", 1920), new XAttribute("height", 1080), new XAttribute("framerate", "30:1"), new XAttribute("resolution", "1920x1080")))))));
        }
    }

    private static IResult Command(HttpContext context, CameraState state, string command)
    {
        var storage = state.Feature<State>();
        string id = context.Request.Query["recordingid"];
        lock (storage)
        {
            var recording = storage.Recordings.FirstOrDefault(r => r.Id == id);
            bool ok = recording != null && (command == "remove" ? recording.Stop != null : recording.Stop == null);
            if (ok && command == "stop")
            {
                recording.Stop = DateTime.UtcNow;
            }
            else if (ok)
            {
                storage.Recordings.Remove(recording);
            }

            return Xml(new XElement("root", new XElement(command, new XAttribute("result", ok ? "OK" : "ERROR"))));
        }
    }

    private static IResult ListDisks(HttpContext context, CameraState state)
    {
        var storage = state.Feature<State>();
        lock (storage)
        {
            return Xml(new XElement("root", new XElement("disks", storage.Disks.Select(d => new XElement("disk",
                new XAttribute("diskid", d.Id), new XAttribute("name", d.Name), new XAttribute("totalsize", d.TotalSize), new XAttribute("freesize", d.FreeSize),
                new XAttribute("cleanuplevel", 90), new XAttribute("cleanupmaxage", d.CleanupMaxAge), new XAttribute("cleanuppolicy", "fifo"),
                new XAttribute("status", d.Mounted ? d.Status : "disconnected"), new XAttribute("full", "no"), new XAttribute("locked", "no"),
                new XAttribute("readonly", "no"), new XAttribute("filesystem", d.FileSystem), new XAttribute("group", "S0"),
                new XAttribute("requiredfilesystem", d.RequiredFileSystem), new XAttribute("encryptionenabled", (d.Passphrase != null).ToString().ToLowerInvariant()), new XAttribute("diskencrypted", (d.Passphrase != null).ToString().ToLowerInvariant()))))));
        }
    }

    private static IResult StartJob(HttpContext context, CameraState state, string action)
    {
        var storage = state.Feature<State>();
        string diskId = context.Request.Query["diskid"];
        lock (storage)
        {
            var disk = storage.Disks.FirstOrDefault(d => d.Id == diskId);
            var job = new XElement("job", new XAttribute("action", action), new XAttribute("diskid", diskId ?? string.Empty), new XAttribute("jobid", storage.NextJobId++));
            if (disk == null || action is not ("mount" or "unmount" or "format"))
            {
                job.Add(new XAttribute("result", "ERROR"));
                return Xml(new XElement("root", job));
            }

            disk.Mounted = action != "unmount";
            if (action == "format")
            {
                disk.FileSystem = context.Request.Query["filesystem"].FirstOrDefault() ?? disk.FileSystem;
                storage.Recordings.RemoveAll(r => r.DiskId == disk.Id);
            }

            job.Add(new XAttribute("result", "OK"));
            storage.Jobs.Add(new XElement(job));
            return Xml(new XElement("root", job));
        }
    }

    private static IResult Job(HttpContext context, CameraState state)
    {
        var storage = state.Feature<State>();
        lock (storage)
        {
            var job = storage.Jobs.FirstOrDefault(j => (string)j.Attribute("jobid") == context.Request.Query["jobid"] && (string)j.Attribute("diskid") == context.Request.Query["diskid"]);
            if (job == null)
            {
                return Xml(new XElement("root", new XElement("job", new XAttribute("result", "ERROR"))));
            }

            var progress = new XElement(job);
            progress.Add(new XAttribute("progress", 100));
            return Xml(new XElement("root", progress));
        }
    }

    private static readonly XNamespace PropertiesNs = "http://www.telvonex.com/branenor/http_cgi/disk/properties1";

    /// <summary>disks/properties: encryption (140 already enabled, 110 invalid passphrase, 130 passphrase does not match), the clean-up age and the required file system (none, ext4 or vfat); 50 unknown disk.</summary>
    private static IResult Properties(string call, HttpContext context, CameraState state)
    {
        var storage = state.Feature<State>();
        var q = context.Request.Query;
        IResult Reply(int code) => Results.Text(new XElement(PropertiesNs + "DiskPropertiesResponse", code == 0
            ? new XElement(PropertiesNs + "GeneralSuccess")
            : new XElement(PropertiesNs + "GeneralError", new XElement("ErrorCode", code), new XElement("ErrorDescription", "Error " + code))).ToString(), "text/xml");
        lock (storage)
        {
            var disk = storage.Disks.FirstOrDefault(d => d.Id == q["diskid"]);
            if (disk == null) return Reply(50);
            switch (call)
            {
                case "enablediskencryption":
                    if (disk.Passphrase != null) return Reply(140);
                    if (string.IsNullOrEmpty(q["passphrase"])) return Reply(110);
                    disk.Passphrase = q["passphrase"];
                    return Reply(0);
                case "disablediskencryption":
                    disk.Passphrase = null;
                    return Reply(0);
                case "changediskpassphrase":
                    if (disk.Passphrase != q["oldpassphrase"]) return Reply(130);
                    if (string.IsNullOrEmpty(q["newpassphrase"])) return Reply(120);
                    disk.Passphrase = q["newpassphrase"];
                    return Reply(0);
                case "setcleanupmaxage":
                    if (!int.TryParse(q["maxage"], out int maxAge) || maxAge < 0) return Reply(20);
                    disk.CleanupMaxAge = maxAge;
                    return Reply(0);
                case "setrequiredfs":
                    string required = q["filesystem"];
                    if (required is not ("none" or "ext4" or "vfat")) return Reply(20);
                    disk.RequiredFileSystem = required;
                    return Reply(0);
                default:
                    return Reply(20);
            }
        }
    }

    /// <summary>disks/getcapabilities: the file systems a disk can be formatted with, encryption supported.</summary>
    private static IResult Capabilities(HttpContext context, CameraState state)
    {
        var storage = state.Feature<State>();
        lock (storage)
        {
            return Xml(new XElement("root", new XElement("disks", storage.Disks.Where(d => context.Request.Query["diskid"] == d.Id).Select(d => new XElement("disk",
                new XAttribute("diskid", d.Id), new XAttribute("requiredfssupported", "true"), new XAttribute("encryptionsupported", "true"),
                new XElement("filesystems", new[] { "ext4", "vfat" }.Select(f => new XElement("filesystem", new XAttribute("name", f), new XAttribute("requiredfssupported", "true")))))))));
        }
    }

    /// <summary>disks/gethealth: wear (per cent used), temperature and overall health of each disk.</summary>
    private static IResult Health(CameraState state)
    {
        var storage = state.Feature<State>();
        lock (storage)
        {
            return Xml(new XElement("HealthStatusResponse", new XElement("HealthStatusSuccess", storage.Disks.Select(d => new XElement("HealthStatus",
                new XAttribute("diskid", d.Id), new XAttribute("wear", 3), new XAttribute("temperature", 41), new XAttribute("overallhealth", 97))))));
        }
    }
}
