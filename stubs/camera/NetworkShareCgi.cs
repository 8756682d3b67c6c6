// Camera stand-in: telvonex-cgi/disks/networkshare/{add,list,modify,remove}.cgi: network shares the
// device knows (address, share, user). An unknown share id gets an error reply.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class NetworkShareCgi
{
    public sealed class State
    {
        public readonly SortedDictionary<string, Dictionary<string, string>> Shares = new();
        public int NextId = 1;
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/disks/networkshare/{call}.cgi", Handle);

    private static IResult Reply(XElement content) => Results.Text(new XElement("root", content).ToString(), "text/xml");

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
                        new XAttribute("Share", s.Value["share"]), new XAttribute("DiskId", "NetworkShare"), new XAttribute("User", s.Value["user"])))));
                case "add":
                    if (string.IsNullOrWhiteSpace(q["address"]) || string.IsNullOrWhiteSpace(q["share"])) return Reply(new XElement("GeneralError", new XElement("ErrorCode", 20)));
                    string newId = "share" + shares.NextId++;
                    shares.Shares[newId] = new[] { "nicename", "address", "share", "user" }.ToDictionary(k => k, k => q[k].ToString());
                    return Reply(new XElement("AddSuccess", new XAttribute("ShareId", newId)));
                case "modify":
                    if (id == null || !shares.Shares.TryGetValue(id, out var share)) return Reply(new XElement("GeneralError", new XElement("ErrorCode", 20)));
                    foreach (string key in new[] { "nicename", "address", "share", "user" }.Where(k => q.ContainsKey(k))) share[key] = q[key];
                    return Reply(new XElement("GeneralSuccess"));
                case "remove":
                    return id != null && shares.Shares.Remove(id) ? Reply(new XElement("GeneralSuccess")) : Reply(new XElement("GeneralError", new XElement("ErrorCode", 20)));
                default:
                    return Results.NotFound();
            }
        }
    }
}
