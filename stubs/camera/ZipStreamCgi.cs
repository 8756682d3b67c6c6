// Camera stand-in: telvonex-cgi/zipstream/*.cgi (schema 1.1): strengths, GOP and FPS modes per
// channel (channels numbered from 1, two channels), lists and profiles. A value or channel it does
// not know is answered with GeneralError code 20.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class ZipStreamCgi
{
    private static readonly string[] Strengths = { "off", "10", "20", "30", "40", "50", "60", "100" };
    private static readonly string[] Modes = { "fixed", "dynamic" };

    public sealed class Channel
    {
        public string Strength = "10", GopMode = "fixed", FpsMode = "fixed";
        public int MaxGopLength = 32;
    }

    public sealed class State
    {
        public readonly Dictionary<int, Channel> Channels = new() { [1] = new Channel(), [2] = new Channel() };
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("/telvonex-cgi/zipstream/getschemaversions.cgi", () => Reply(new XElement("GetSchemaVersionsSuccess",
            new XElement("SchemaVersion", new XElement("VersionNumber", "1.0")), new XElement("SchemaVersion", new XElement("VersionNumber", "1.1")))));
        app.MapGet("/telvonex-cgi/zipstream/liststrengths.cgi", () => Reply(new XElement("ListStrengthsSuccess", Strengths.Select(s => new XElement("Strength", s)))));
        app.MapGet("/telvonex-cgi/zipstream/listgopmodes.cgi", () => Reply(new XElement("ListGopModesSuccess", Modes.Select(s => new XElement("GopMode", s)))));
        app.MapGet("/telvonex-cgi/zipstream/listfpsmodes.cgi", () => Reply(new XElement("ListFpsModesSuccess", Modes.Select(s => new XElement("FpsMode", s)))));
        app.MapGet("/telvonex-cgi/zipstream/listprofiles.cgi", () => Reply(new XElement("Success",
            new XElement("Profile", new XElement("Name", "classic"), new XElement("MaxLevel", 100)),
            new XElement("Profile", new XElement("Name", "storage"), new XElement("MaxLevel", 60)))));
        app.MapGet("/telvonex-cgi/zipstream/getstatus.cgi", GetStatus);
        app.MapGet("/telvonex-cgi/zipstream/setstrength.cgi", (HttpContext c, CameraState s) => Set(c, s, (ch, q) => Known(q["strength"], Strengths, v => ch.Strength = v)));
        app.MapGet("/telvonex-cgi/zipstream/setfpsmode.cgi", (HttpContext c, CameraState s) => Set(c, s, (ch, q) => Known(q["fpsmode"], Modes, v => ch.FpsMode = v)));
        app.MapGet("/telvonex-cgi/zipstream/setgop.cgi", (HttpContext c, CameraState s) => Set(c, s, (ch, q) =>
        {
            bool ok = !q.ContainsKey("gopmode") || Known(q["gopmode"], Modes, v => ch.GopMode = v);
            if (q.ContainsKey("maxgoplength"))
            {
                ok &= int.TryParse(q["maxgoplength"], out int length) && length is >= 1 and <= 1023;
                if (ok) ch.MaxGopLength = length;
            }

            return ok;
        }));
    }

    private static bool Known(string value, string[] known, Action<string> set)
    {
        if (!known.Contains(value)) return false;
        set(value);
        return true;
    }

    private static IResult Reply(XElement content) =>
        Results.Text(new XElement("ZipStreamResponse", new XAttribute("SchemaVersion", "1.1"), content).ToString(), "text/xml");

    private static IResult Error(string description) =>
        Reply(new XElement("GeneralError", new XElement("ErrorCode", 20), new XElement("Description", description)));

    private static IResult GetStatus(HttpContext context, CameraState state)
    {
        var zip = state.Feature<State>();
        lock (zip)
        {
            var channels = zip.Channels.Where(c => !context.Request.Query.ContainsKey("camera") || c.Key.ToString() == context.Request.Query["camera"]).ToList();
            if (channels.Count == 0) return Error("Invalid camera");
            return Reply(new XElement("GetStatusSuccess", channels.Select(c => new XElement("Status",
                new XElement("Channel", c.Key), new XElement("Strength", c.Value.Strength), new XElement("GopMode", c.Value.GopMode),
                new XElement("MaxGopLength", c.Value.MaxGopLength), new XElement("FpsMode", c.Value.FpsMode)))));
        }
    }

    private static IResult Set(HttpContext context, CameraState state, Func<Channel, IQueryCollection, bool> apply)
    {
        var zip = state.Feature<State>();
        var query = context.Request.Query;
        lock (zip)
        {
            var channels = zip.Channels.Where(c => !query.ContainsKey("camera") || c.Key.ToString() == query["camera"]).Select(c => c.Value).ToList();
            if (channels.Count == 0) return Error("Invalid camera");
            foreach (var channel in channels)
            {
                if (!apply(channel, query)) return Error("Invalid value");
            }

            return Reply(new XElement("GeneralSuccess"));
        }
    }
}
