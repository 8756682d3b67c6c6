// Camera stand-in: a video decoder's JSON API 2.0 under telvonex-cgi/decoder/ (capabilities, media
// sources, sequences, player). Unknown ids are refused with 2104 (invalid parameter value).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class DecoderCgi
{
    public sealed class State
    {
        public readonly SortedDictionary<long, JsonObject> MediaSources = new();
        public readonly SortedDictionary<long, JsonObject> Sequences = new();
        public long NextId = 1;
        public long? PlayingSequence;
        public long? PlayingMediaSource;
    }

    public static void Map(WebApplication app)
    {
        foreach (string cgi in new[] { "decodercapabilities", "mediasource", "layout", "player" })
        {
            app.MapPost($"/telvonex-cgi/decoder/{cgi}.cgi", HandleAsync);
        }
    }

    private static async Task HandleAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var decoder = state.Feature<State>();
        JsonObject reply;
        lock (decoder)
        {
            reply = Handle(request, decoder);
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }

    private static JsonObject Handle(JsonCgiRequest request, State decoder)
    {
        var p = request.Params;
        JsonObject Invalid(string what) => request.Error(2104, "Invalid parameter value: " + what);
        switch (request.Method)
        {
            case "getDecoderCapabilities":
                return request.Data(new JsonObject
                {
                    ["resolutions"] = new JsonArray("1920x1080", "1280x720"), ["maxstreams"] = 16, ["maxVPUInstances"] = 4,
                    ["streamingProtocols"] = new JsonArray("rtsp"), ["audioCodingFormats"] = new JsonArray("aac"),
                    ["videoCodingFormats"] = new JsonArray("h264", "h265"), ["imageCodingFormats"] = new JsonArray("jpeg"),
                    ["mediaTypes"] = new JsonArray("stream", "file"),
                });
            case "setMediaSources":
                var ids = new JsonArray();
                foreach (JsonObject source in (p["mediaSources"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    long id = (long?)source["mediaSourceId"] is > 0 and var given ? given : decoder.NextId++;
                    var stored = (JsonObject)source.DeepClone();
                    stored["mediaSourceId"] = id;
                    decoder.MediaSources[id] = stored;
                    ids.Add(id);
                }

                return request.Data(new JsonObject { ["ids"] = ids });
            case "getMediaSources":
                return request.Data(new JsonObject { ["mediaSources"] = new JsonArray(decoder.MediaSources.Values.Select(s => (JsonNode)s.DeepClone()).ToArray()) });
            case "deleteMediaSources":
                var delete = (p["ids"] as JsonArray ?? new JsonArray()).Select(n => (long)n).ToList();
                if (delete.Any(id => !decoder.MediaSources.ContainsKey(id))) return Invalid("ids");
                delete.ForEach(id => decoder.MediaSources.Remove(id));
                return request.Data(new JsonObject());
            case "setSequence":
                var views = p["views"] as JsonArray ?? new JsonArray();
                if (views.Count == 0) return Invalid("views");
                long sequenceId = decoder.NextId++;
                decoder.Sequences[sequenceId] = new JsonObject { ["id"] = sequenceId, ["name"] = (string)p["name"], ["duration"] = views.Sum(v => (long?)v?["duration"] ?? 0) };
                return request.Data(new JsonObject { ["id"] = sequenceId });
            case "listSequences":
                return request.Data(new JsonObject { ["sequences"] = new JsonArray(decoder.Sequences.Values.Select(s => (JsonNode)s.DeepClone()).ToArray()) });
            case "deleteSequence":
                if (!decoder.Sequences.Remove((long?)p["id"] ?? 0)) return Invalid("id");
                return request.Data(new JsonObject());
            case "playSequence":
                if (!decoder.Sequences.ContainsKey((long?)p["id"] ?? 0)) return Invalid("id");
                decoder.PlayingSequence = (long)p["id"];
                return request.Data(new JsonObject());
            case "stopSequence":
                decoder.PlayingSequence = null;
                return request.Data(new JsonObject());
            case "playMediaSource":
                if (!decoder.MediaSources.ContainsKey((long?)p["highResolutionId"] ?? 0)) return Invalid("highResolutionId");
                decoder.PlayingMediaSource = (long)p["highResolutionId"];
                return request.Data(new JsonObject());
            case "stopMediaSource":
                decoder.PlayingMediaSource = null;
                return request.Data(new JsonObject());
            default:
                return request.Error(2102, "Method not supported");
        }
    }
}
