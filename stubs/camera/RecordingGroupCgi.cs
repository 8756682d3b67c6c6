// Camera stand-in: telvonex-cgi/record/recording_group/{create,list,update,delete}.cgi (schema 1):
// recording groups on a disk; an unknown group id is answered with error 110 (not found), a disk
// the device does not have with 20 (invalid request).
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class RecordingGroupCgi
{
    private static readonly string[] Fields = { "description", "nicename", "preduration", "postduration", "retentiontime", "streamoptions" };

    public sealed class State
    {
        public readonly SortedDictionary<string, Dictionary<string, string>> Groups = new();
        public int NextId = 1;
    }

    public static void Map(WebApplication app) => app.MapMethods("/telvonex-cgi/record/recording_group/{call}.cgi", new[] { "GET", "POST" }, HandleAsync);

    private static IResult Reply(XElement content) => Results.Text(new XElement("RecordingGroupResponse", new XAttribute("SchemaVersion", "1.0"), content).ToString(), "text/xml");

    private static IResult Error(int code, string description) => Reply(new XElement("GeneralError", new XElement("ErrorCode", code), new XElement("Description", description)));

    private static async Task<IResult> HandleAsync(string call, HttpContext context, CameraState state)
    {
        var args = (await CgiRequest.ReadArgumentsAsync(context)).ToDictionary(a => a.Key, a => a.Value, StringComparer.OrdinalIgnoreCase);
        var groups = state.Feature<State>();
        var disks = state.Feature<StorageCgi.State>();
        string id = args.GetValueOrDefault("recordinggroupid");
        lock (groups)
        {
            switch (call)
            {
                case "create":
                    lock (disks)
                    {
                        if (!disks.Disks.Any(d => d.Id == args.GetValueOrDefault("diskid"))) return Error(20, "No such disk");
                    }

                    id ??= "RG" + groups.NextId++;
                    var group = Fields.Where(args.ContainsKey).ToDictionary(f => f, f => args[f]);
                    group["diskid"] = args["diskid"];
                    groups.Groups[id] = group;
                    return Reply(new XElement("CreateSuccess", new XAttribute("RecordingGroupId", id)));
                case "update":
                    if (id == null || !groups.Groups.TryGetValue(id, out var existing)) return Error(110, "Recording group not found");
                    foreach (string field in Fields.Where(args.ContainsKey)) existing[field] = args[field];
                    return Reply(new XElement("GeneralSuccess"));
                case "delete":
                    return id != null && groups.Groups.Remove(id) ? Reply(new XElement("GeneralSuccess")) : Error(110, "Recording group not found");
                case "list":
                    if (id != null && !groups.Groups.ContainsKey(id)) return Error(110, "Recording group not found");
                    return Reply(new XElement("ListSuccess", groups.Groups.Where(g => id == null || g.Key == id).Select(g => new XElement("RecordingGroup",
                        new XAttribute("RecordingGroupId", g.Key), new XAttribute("DiskId", g.Value["diskid"]),
                        new XAttribute("Description", g.Value.GetValueOrDefault("description", "")), new XAttribute("NiceName", g.Value.GetValueOrDefault("nicename", "")),
                        new XAttribute("PreDuration", g.Value.GetValueOrDefault("preduration", "0")), new XAttribute("PostDuration", g.Value.GetValueOrDefault("postduration", "0")),
                        new XAttribute("RetentionTime", g.Value.GetValueOrDefault("retentiontime", "0")), new XAttribute("StreamOptions", g.Value.GetValueOrDefault("streamoptions", ""))))));
                default:
                    return Results.NotFound();
            }
        }
    }
}
