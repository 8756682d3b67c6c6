// Camera stand-in: telvonex-cgi/disks/networkshare/{add,list,modify,remove,bind,unbind,test,job}.cgi:
// network shares the device knows (address, share, user), bound as disk "NetworkShare" or not, and
// share tests run as jobs that finish at once (700, no host, where the address is no host name).
// An unknown share or job id gets an error reply.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class NetworkShareCgi
{
    public sealed class State
    {
        public readonly SortedDictionary<string, Dictionary<string, string>> Shares = new();
        public readonly Dictionary<int, int> TestJobs = new();
        public int NextId = 1, NextJob = 1;
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/disks/networkshare/{call}.cgi", Handle);

    private static IResult Reply(XElement content) => Results.Text(new XElement("root", content).ToString(), "text/xml");

    private static XElement GeneralError(int code) => new("GeneralError", new XElement("ErrorCode", code));

    private static IResult Handle(string call, HttpContext context, CameraState state)
    {
        var q = context.Request.Query;
        var shares = state.Feature<State>();
        string id = q["shareid"];
        lock (shares)
        {
            switch (call)
            {
                case "list":
                    return Reply(new XElement("networkshares", shares.Shares.Where(s => id == null || id == "All" || s.Key == id).Select(s => new XElement("NetworkShare",
                        new XAttribute("NiceName", s.Value["nicename"]), new XAttribute("ShareId", s.Key), new XAttribute("Address", s.Value["address"]),
                        new XAttribute("Share", s.Value["share"]), s.Value.TryGetValue("diskid", out string diskId) ? new XAttribute("DiskId", diskId) : null, new XAttribute("User", s.Value["user"])))));
                case "add":
                    if (string.IsNullOrWhiteSpace(q["address"]) || string.IsNullOrWhiteSpace(q["share"])) return Reply(GeneralError(20));
                    string newId = "share" + shares.NextId++;
                    shares.Shares[newId] = new[] { "nicename", "address", "share", "user" }.ToDictionary(k => k, k => q[k].ToString());
                    return Reply(new XElement("AddSuccess", new XAttribute("ShareId", newId)));
                case "modify":
                    if (id == null || !shares.Shares.TryGetValue(id, out var share)) return Reply(GeneralError(20));
                    foreach (string key in new[] { "nicename", "address", "share", "user" }.Where(k => q.ContainsKey(k))) share[key] = q[key];
                    return Reply(new XElement("GeneralSuccess"));
                case "remove":
                    return id != null && shares.Shares.Remove(id) ? Reply(new XElement("GeneralSuccess")) : Reply(GeneralError(20));
                case "bind":
                    if (id == null || !shares.Shares.TryGetValue(id, out var bound)) return Reply(GeneralError(20));
                    bound["diskid"] = "NetworkShare";
                    return Reply(new XElement("BindSuccess", new XAttribute("DiskId", "NetworkShare")));
                case "unbind":
                    if (id == null || !shares.Shares.TryGetValue(id, out var unbound)) return Reply(GeneralError(20));
                    unbound.Remove("diskid");
                    return Reply(new XElement("GeneralSuccess"));
                case "test":
                    int job = shares.NextJob++;
                    shares.TestJobs[job] = Uri.CheckHostName(q["address"]) == UriHostNameType.Unknown ? 700 : 0;
                    return Reply(new XElement("TestSuccess", new XAttribute("JobId", job)));
                case "job":
                    if (!int.TryParse(q["jobid"], out int jobId) || !shares.TestJobs.TryGetValue(jobId, out int code)) return Reply(GeneralError(20));
                    return Reply(new XElement("JobSuccess", code == 0 ? new XElement("GeneralSuccess") : GeneralError(code)));
                default:
                    return Results.NotFound();
            }
        }
    }
}
