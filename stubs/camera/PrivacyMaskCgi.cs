// Camera stand-in: telvonex-cgi/privacymask.cgi: add, update and remove masks by name (pixel or
// PTZ polygons), list them as "id: name" lines or as JSON (query=listpxjson). Success is an empty
// reply; a refused request is answered "Error: <reason>".
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class PrivacyMaskCgi
{
    public sealed class Mask
    {
        public int Id, ZoomLowLimit;
        public string Name, Polygon, ImageSource;
    }

    public sealed class State
    {
        public readonly List<Mask> Masks = new();
        public int NextId = 1;
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/privacymask.cgi", Handle);

    private static IResult Handle(HttpContext context, CameraState state)
    {
        var q = context.Request.Query;
        var privacy = state.Feature<State>();
        lock (privacy)
        {
            if (q["query"] == "list")
            {
                return Results.Text(string.Concat(privacy.Masks.Select(m => $"{m.Id}: {m.Name}\r\n")));
            }

            if (q["query"] == "listpxjson")
            {
                var list = new JsonArray(privacy.Masks.Where(m => m.ImageSource == q["imagesource"]).Select(m => (JsonNode)new JsonObject
                {
                    ["id"] = m.Id, ["name"] = m.Name, ["enabled"] = true, ["zoomlowlimit"] = m.ZoomLowLimit,
                    ["all_position"] = Points(m.Polygon), ["position"] = Points(m.Polygon),
                }).ToArray());
                return Results.Text(new JsonObject { ["listpx"] = list }.ToJsonString(), "application/json");
            }

            string name = q["name"];
            var mask = privacy.Masks.FirstOrDefault(m => m.Name == name);
            string polygon = q["pxpolygon"].FirstOrDefault() ?? q["ptpolygon"].FirstOrDefault();
            switch (q["action"].ToString())
            {
                case "add":
                    if (string.IsNullOrWhiteSpace(name) || mask != null) return Results.Text("Error: a mask named " + name + " exists or the name is empty");
                    if (Points(polygon).Count < 3) return Results.Text("Error: a polygon needs at least three points");
                    privacy.Masks.Add(new Mask { Id = privacy.NextId++, Name = name, Polygon = polygon, ImageSource = q["imagesource"].FirstOrDefault() ?? "0", ZoomLowLimit = int.TryParse(q["zoomlowlimit"], out int zoom) ? zoom : 1 });
                    return Results.Text(string.Empty);
                case "update":
                    if (mask == null) return Results.Text("Error: no mask named " + name);
                    if (Points(polygon).Count < 3) return Results.Text("Error: a polygon needs at least three points");
                    mask.Polygon = polygon;
                    if (int.TryParse(q["zoomlowlimit"], out int lowLimit)) mask.ZoomLowLimit = lowLimit;
                    return Results.Text(string.Empty);
                case "remove":
                    if (mask == null) return Results.Text("Error: no mask named " + name);
                    privacy.Masks.Remove(mask);
                    return Results.Text(string.Empty);
                default:
                    return Results.Text("Error: unknown action");
            }
        }
    }

    /// <summary>"x,y:x,y:..." as JSON points.</summary>
    private static JsonArray Points(string polygon) =>
        new((polygon ?? string.Empty).Split(':', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split(','))
            .Where(p => p.Length == 2 && int.TryParse(p[0], out _) && int.TryParse(p[1], out _))
            .Select(p => (JsonNode)new JsonObject { ["x"] = int.Parse(p[0]), ["y"] = int.Parse(p[1]) }).ToArray());
}
