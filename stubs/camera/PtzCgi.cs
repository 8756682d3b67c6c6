// Camera stand-in: telvonex-cgi/com/ptz.cgi (and ptzconfig.cgi for presets) for one PTZ head: the command list (info=1), position
// queries, relative/absolute moves, zoom, focus, autofocus, iris, brightness, and server presets
// (named and numbered) that store and restore the position. Replies are "name=value\r\n" lines; errors "Error: ...".
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class PtzCgi
{
    public sealed class State
    {
        public double Pan, Tilt;
        public int Zoom = 1, Focus = 5000, Iris = 5000, Brightness = 5000;
        public bool AutoFocus = true, AutoIris = true;
        public readonly SortedDictionary<int, (string Name, double Pan, double Tilt, int Zoom)> Presets = new() { [1] = ("Home", 0, 0, 1) };
    }

    public static void Map(WebApplication app)
    {
        app.MapMethods("/telvonex-cgi/com/ptz.cgi", new[] { "GET", "POST" }, HandleAsync);
        app.MapPost("/telvonex-cgi/com/ptzconfig.cgi", HandleAsync);
    }

    private static async Task<IResult> HandleAsync(HttpContext context, CameraState state)
    {
        var args = (await CgiRequest.ReadArgumentsAsync(context)).ToDictionary(a => a.Key, a => a.Value, StringComparer.OrdinalIgnoreCase);
        var ptz = state.Feature<State>();
        string Arg(string name) => args.TryGetValue(name, out string value) ? value : null;
        lock (ptz)
        {
            if (Arg("info") == "1")
            {
                return Results.Text("Available commands:\r\n{camera=[n]}\r\npan=[n]\r\ntilt=[n]\r\nzoom=[n]\r\nrzoom=[offset]\r\nfocus=[n]\r\nrfocus=[offset]\r\nautofocus=on|off\r\n" +
                                    "move=home|up|down|left|right|upleft|upright|downleft|downright\r\ngotoserverpresetname=[string]\r\ngotoserverpresetno=[n]\r\n" +
                                    (Arg("auxiliary") == "query" ? "auxiliary=continuoustraverse:[speed]\r\n" : string.Empty));
            }

            switch (Arg("query"))
            {
                case "position":
                    return Results.Text($"pan={ptz.Pan:0.##}\r\ntilt={ptz.Tilt:0.##}\r\nzoom={ptz.Zoom}\r\nfocus={ptz.Focus}\r\niris={ptz.Iris}\r\nbrightness={ptz.Brightness}\r\nautofocus={(ptz.AutoFocus ? "on" : "off")}\r\nautoiris={(ptz.AutoIris ? "on" : "off")}\r\n");
                case "presetposcam":
                    return Results.Text(string.Concat(ptz.Presets.Select(p => $"presetposno{p.Key}={p.Value.Name}\r\n")));
                case { } query:
                    return Results.Text("Error: unknown query " + query + "\r\n");
            }

            if (Arg("move") is { } move)
            {
                (double dp, double dt) = move switch
                {
                    "up" => (0, 10), "down" => (0, -10), "left" => (-10, 0), "right" => (10, 0),
                    "upleft" => (-10, 10), "upright" => (10, 10), "downleft" => (-10, -10), "downright" => (10, -10),
                    _ => (double.NaN, double.NaN),
                };
                if (double.IsNaN(dp)) return Results.Text("Error: unknown move " + move + "\r\n");
                ptz.Pan = Math.Clamp(ptz.Pan + dp, -180, 180);
                ptz.Tilt = Math.Clamp(ptz.Tilt + dt, -90, 0 + 90);
            }

            if (double.TryParse(Arg("pan"), CultureInfo.InvariantCulture, out double pan)) ptz.Pan = Math.Clamp(pan, -180, 180);
            if (double.TryParse(Arg("tilt"), CultureInfo.InvariantCulture, out double tilt)) ptz.Tilt = Math.Clamp(tilt, -90, 90);
            if (int.TryParse(Arg("rzoom"), out int rzoom)) ptz.Zoom = Math.Clamp(ptz.Zoom + rzoom, 1, 9999);
            if (int.TryParse(Arg("zoom"), out int zoom)) ptz.Zoom = Math.Clamp(zoom, 1, 9999);
            if (int.TryParse(Arg("rfocus"), out int rfocus)) ptz.Focus = Math.Clamp(ptz.Focus + rfocus, 1, 9999);
            if (int.TryParse(Arg("focus"), out int focus)) ptz.Focus = Math.Clamp(focus, 1, 9999);
            if (Arg("autofocus") is { } autofocus) ptz.AutoFocus = autofocus == "on";
            if (int.TryParse(Arg("iris"), out int iris)) ptz.Iris = Math.Clamp(iris, 1, 9999);
            if (Arg("autoiris") is { } autoiris) ptz.AutoIris = autoiris == "on";
            if (int.TryParse(Arg("brightness"), out int brightness)) ptz.Brightness = Math.Clamp(brightness, 1, 9999);

            if (Arg("setserverpresetname") is { } newPreset)
            {
                int number = ptz.Presets.Where(p => p.Value.Name == newPreset).Select(p => p.Key).DefaultIfEmpty(Enumerable.Range(1, 100).First(n => !ptz.Presets.ContainsKey(n))).First();
                ptz.Presets[number] = (newPreset, ptz.Pan, ptz.Tilt, ptz.Zoom);
            }

            int? target = int.TryParse(Arg("gotoserverpresetno"), out int no) ? no
                : Arg("gotoserverpresetname") is { } gotoName ? ptz.Presets.Where(p => p.Value.Name == gotoName).Select(p => (int?)p.Key).FirstOrDefault() ?? -1 : null;
            if (target is { } goTo)
            {
                if (!ptz.Presets.TryGetValue(goTo, out var preset)) return Results.Text("Error: no such preset\r\n");
                (ptz.Pan, ptz.Tilt, ptz.Zoom) = (preset.Pan, preset.Tilt, preset.Zoom);
            }

            int? remove = int.TryParse(Arg("removeserverpresetno"), out int removeNo) ? removeNo
                : Arg("removeserverpresetname") is { } removeName ? ptz.Presets.Where(p => p.Value.Name == removeName).Select(p => (int?)p.Key).FirstOrDefault() ?? -1 : null;
            if (remove is { } removeKey && !ptz.Presets.Remove(removeKey)) return Results.Text("Error: no such preset\r\n");

            return Results.Text(string.Empty);
        }
    }
}
