// Camera stand-in: a recorder's video output, telvonex-cgi/videooutput/*.cgi (schema 1.3): sources,
// active source, mirroring, sequence, quad view, rotation, text and image overlay, the sources that use
// the image settings and active mode, from in-memory state. Replies are wrapped in <Success>; an
// unknown source or value gives <Error> with code 20.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class VideoOutputCgi
{
    private static readonly string[] Modes = { "VideoSource", "Sequence", "QuadView" };
    private static readonly string[] BackgroundColors = { "Transparent", "Black", "White" };
    private static readonly string[] TextColors = { "Black", "White" };
    private static readonly string[] Positions = { "Top", "Bottom" };

    public sealed class State
    {
        public readonly Dictionary<int, string> Sources = new() { [1] = "Camera 1", [2] = "Camera 2", [3] = "Camera 3", [4] = "Camera 4" };
        public int ActiveSource = 1, Rotation;
        public bool Mirroring;
        public List<(uint Id, uint Duration)> Sequence = new() { (1, 10), (2, 10) };
        public List<uint> QuadView = new() { 1, 2, 3, 4 };
        public string Mode = "VideoSource", BackgroundColor = "Transparent", TextColor = "White", Position = "Top", Text = "Recorder";
        public bool ClockEnabled, DateEnabled, TextEnabled;
        public bool ImageEnabled;
        public int ImageX, ImageY;
        public string ImagePath = "";
        public readonly HashSet<int> ImageSettingsSources = new();
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/videooutput/{call}.cgi", Handle);

    private static IResult Handle(string call, HttpContext context, CameraState state)
    {
        var output = state.Feature<State>();
        var q = context.Request.Query;
        lock (output)
        {
            switch (call)
            {
                case "getschemaversions":
                    return Success(new XElement("GetSchemaVersionsSuccess", new XElement("SchemaVersion", new XElement("VersionNumber", "1.3"))));
                case "getsupported":
                    return Success(new XElement("GetSupportedSuccess", new[] { "VideoSource", "Sequence", "QuadView", "Rotation", "Mirroring", "TextOverlay", "ImageOverlay", "SourceSettings", "ActiveMode" }.Select(n => new XElement(n, "true"))));
                case "getvideosources":
                    return Success(new XElement("GetVideoSourcesSuccess", output.Sources.Select(s => new XElement("VideoSource",
                        new XElement("Id", s.Key), new XElement("Name", s.Value), new XElement("Active", (s.Key == output.ActiveSource).ToString().ToLowerInvariant())))));
                case "setvideosource":
                    if (!int.TryParse(q["id"], out int id) || !output.Sources.ContainsKey(id)) return Error("No such video source");
                    output.ActiveSource = id;
                    output.Mode = "VideoSource";
                    return General();
                case "getmirroring":
                    return Success(new XElement("GetMirroringSuccess", new XElement("MirroringEnabled", output.Mirroring.ToString().ToLowerInvariant())));
                case "setmirroring":
                    if (!bool.TryParse(q["mirroringenabled"], out bool mirroring)) return Error("Invalid mirroringenabled");
                    output.Mirroring = mirroring;
                    return General();
                case "getsequence":
                    return Success(new XElement("GetSequenceSuccess", output.Sequence.Select(s => new XElement("VideoSourceDuration", new XElement("Id", s.Id), new XElement("Duration", s.Duration)))));
                case "setsequence":
                    var ids = q["id"].ToString().Split(',');
                    var durations = q["duration"].ToString().Split(',');
                    if (ids.Length != durations.Length || ids.Any(i => !int.TryParse(i, out int sid) || !output.Sources.ContainsKey(sid))) return Error("Invalid sequence");
                    output.Sequence = ids.Zip(durations, (i, d) => (uint.Parse(i), uint.Parse(d))).ToList();
                    output.Mode = "Sequence";
                    return General();
                case "getquadview":
                    return Success(new XElement("GetQuadViewSuccess", output.QuadView.Select(i => new XElement("QuadViewSource", new XElement("Id", i)))));
                case "setquadview":
                    var quad = q["id"].ToString().Split(',');
                    if (quad.Length != 4 || quad.Any(i => !int.TryParse(i, out int qid) || !output.Sources.ContainsKey(qid))) return Error("Invalid quad view");
                    output.QuadView = quad.Select(uint.Parse).ToList();
                    output.Mode = "QuadView";
                    return General();
                case "getrotation":
                    return Success(new XElement("GetRotationSuccess", new[] { 0, 90, 180, 270 }.Select(d => new XElement("Rotation",
                        new XElement("Degrees", d), new XElement("QuadViewSupport", (d % 180 == 0).ToString().ToLowerInvariant()), new XElement("Active", (d == output.Rotation).ToString().ToLowerInvariant())))));
                case "setrotation":
                    if (!int.TryParse(q["rotation"], out int rotation) || rotation % 90 != 0) return Error("Invalid rotation");
                    output.Rotation = rotation;
                    return General();
                case "gettextoverlay":
                    return Success(new XElement("GetTextOverlaySuccess",
                        Value("BGColor", output.BackgroundColor, BackgroundColors), Value("Color", output.TextColor, TextColors), Value("Position", output.Position, Positions),
                        Value("ClockEnabled", output.ClockEnabled), Value("DateEnabled", output.DateEnabled), Value("TextEnabled", output.TextEnabled), Value("String", output.Text)));
                case "settextoverlay":
                    if (!BackgroundColors.Contains(q["bgcolor"].ToString()) || !TextColors.Contains(q["color"].ToString()) || !Positions.Contains(q["position"].ToString())) return Error("Invalid overlay value");
                    (output.BackgroundColor, output.TextColor, output.Position, output.Text) = (q["bgcolor"], q["color"], q["position"], q["string"]);
                    (output.ClockEnabled, output.DateEnabled, output.TextEnabled) = (q["clockenabled"] == "true", q["dateenabled"] == "true", q["textenabled"] == "true");
                    return General();
                case "getimageoverlay":
                    return Success(new XElement("GetImageOverlaySuccess",
                        Value("Enabled", output.ImageEnabled), Value("XPos", output.ImageX), Value("YPos", output.ImageY), Value("OverlayPath", output.ImagePath)));
                case "setimageoverlay":
                    if (!bool.TryParse(q["enabled"], out bool imageEnabled) || !int.TryParse(q["xpos"], out int x) || !int.TryParse(q["ypos"], out int y)) return Error("Invalid image overlay value");
                    (output.ImageEnabled, output.ImageX, output.ImageY, output.ImagePath) = (imageEnabled, x, y, q["overlaypath"].ToString());
                    return General();
                case "getsourcesettingsenabled":
                    return Success(new XElement("GetSourceSettingsEnabledSuccess", output.Sources.Keys.Select(i => new XElement("SourceSetting",
                        new XElement("Id", i), new XElement("Enabled", output.ImageSettingsSources.Contains(i).ToString().ToLowerInvariant())))));
                case "setsourcesettingsenabled":
                    if (!int.TryParse(q["id"], out int source) || !output.Sources.ContainsKey(source) || !bool.TryParse(q["enabled"], out bool useImageSettings)) return Error("No such video source");
                    if (useImageSettings) output.ImageSettingsSources.Add(source);
                    else output.ImageSettingsSources.Remove(source);
                    return General();
                case "getactivemode":
                    return Success(new XElement("GetActiveModeSuccess", Modes.Select(m => new XElement("Mode", new XElement("Name", m), new XElement("Active", (m == output.Mode).ToString().ToLowerInvariant())))));
                case "setactivemode":
                    string mode = Modes.FirstOrDefault(m => m.Equals(q["mode"], StringComparison.OrdinalIgnoreCase));
                    if (mode == null) return Error("Invalid mode");
                    output.Mode = mode;
                    return General();
                default:
                    return Results.NotFound();
            }
        }
    }

    private static XElement Value(string name, object current, IEnumerable<string> available = null)
    {
        var element = new XElement(name, new XElement("CurrentValue", current is bool b ? b.ToString().ToLowerInvariant() : current));
        if (available != null)
        {
            element.Add(new XElement("AvailableValues", available.Select(a => new XElement("String", a))));
        }

        return element;
    }

    private static IResult Success(XElement content) =>
        Results.Text(new XElement("VideoOutputResponse", new XAttribute("SchemaVersion", "1.3"), new XElement("Success", content)).ToString(), "text/xml");

    private static IResult General() => Success(new XElement("GeneralSuccess"));

    private static IResult Error(string description) =>
        Results.Text(new XElement("VideoOutputResponse", new XAttribute("SchemaVersion", "1.3"),
            new XElement("Error", new XElement("ErrorCode", 20), new XElement("ErrorDescription", description))).ToString(), "text/xml");
}
