// Camera stand-in: the stored event notifications and media the device keeps,
// telvonex-cgi/event/pull (getEventNotifications) and telvonex-cgi/media/pull (getMediaInformation,
// findMediaStream), JSON API 0.1: filtered by producer, topic and time, paged by start index and
// count. A start index past the end gives 7 (events) or 9 (media), an unknown media id 7, a snapshot
// asked for a stream 8 (not streamable). The store is filled at start.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class PastPullCgi
{
    public sealed record Event(string Producer, string Topic, DateTime Time, string Notification);

    public sealed record Media(int Id, string Producer, string Type, DateTime Start, DateTime? Stop);

    public sealed class State
    {
        public readonly List<Event> Events = new()
        {
            NewEvent("ExternalTrigger", "tns1:Device/tnx1:IO/VirtualInput", new DateTime(2026, 11, 30, 8, 0, 0, DateTimeKind.Utc)),
            NewEvent("MotionDetection", "tns1:VideoSource/MotionAlarm", new DateTime(2026, 11, 30, 8, 1, 0, DateTimeKind.Utc)),
            NewEvent("ExternalTrigger", "tns1:Device/tnx1:IO/VirtualInput", new DateTime(2026, 11, 30, 9, 0, 0, DateTimeKind.Utc)),
        };

        public readonly List<Media> Media = new()
        {
            new Media(1, "Camera1", "Recording", new DateTime(2026, 11, 30, 8, 0, 0, DateTimeKind.Utc), new DateTime(2026, 11, 30, 8, 5, 0, DateTimeKind.Utc)),
            new Media(2, "Camera1", "Snapshot", new DateTime(2026, 11, 30, 9, 0, 0, DateTimeKind.Utc), new DateTime(2026, 11, 30, 9, 0, 0, DateTimeKind.Utc)),
        };

        private static Event NewEvent(string producer, string topic, DateTime time)
            => new(producer, topic, time, new JsonObject { ["topic"] = topic, ["timestamp"] = time.ToString("o", CultureInfo.InvariantCulture) }.ToJsonString());
    }

    public static void Map(WebApplication app)
    {
        app.MapPost("/telvonex-cgi/event/pull", (HttpContext context, CameraState state) => HandleAsync(context, state, Events));
        app.MapPost("/telvonex-cgi/media/pull", (HttpContext context, CameraState state) => HandleAsync(context, state, MediaCall));
    }

    private static async Task HandleAsync(HttpContext context, CameraState state, Func<JsonCgiRequest, State, string, JsonObject> handle)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var store = state.Feature<State>();
        JsonObject reply;
        lock (store)
        {
            reply = request.ApiVersion != "0.1" ? request.Error(5, "Invalid API version") : handle(request, store, context.Request.Host.Value);
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }

    private static JsonObject Events(JsonCgiRequest request, State store, string host)
    {
        if (request.Method != "getEventNotifications") return request.Error(6, "Method not found");
        var p = request.Params;
        var producers = (p["eventProducers"] as JsonArray)?.Select(n => (string)n).ToList();
        var topics = (p["eventTopics"] as JsonArray)?.Select(n => (string)n).ToList();
        var found = store.Events.Where(e => (producers == null || producers.Contains(e.Producer)) && (topics == null || topics.Contains(e.Topic))
            && InInterval(e.Time, p["intervalStartTime"], p["intervalEndTime"])).ToList();
        return Page(request, found, 7, e => new JsonObject { ["eventProducer"] = e.Producer, ["eventNotification"] = e.Notification });
    }

    private static JsonObject MediaCall(JsonCgiRequest request, State store, string host)
    {
        var p = request.Params;
        switch (request.Method)
        {
            case "getMediaInformation":
                var producers = (p["mediaProducers"] as JsonArray)?.Select(n => (string)n).ToList();
                var found = store.Media.Where(m => (producers == null || producers.Contains(m.Producer)) && InInterval(m.Start, p["intervalStartTime"], p["intervalEndTime"])).ToList();
                return Page(request, found, 9, m => new JsonObject
                {
                    ["mediaId"] = m.Id, ["mediaProducer"] = m.Producer, ["mediaChannel"] = 1, ["mediaType"] = m.Type, ["mediaOngoing"] = m.Stop == null,
                    ["mediaStartTime"] = m.Start.ToString("o", CultureInfo.InvariantCulture), ["mediaStopTime"] = m.Stop?.ToString("o", CultureInfo.InvariantCulture),
                    ["mediaInformation"] = new JsonObject
                    {
                        ["video"] = new JsonObject { ["encoding"] = "h264", ["width"] = 1920, ["height"] = 1080, ["frameRate"] = m.Type == "Snapshot" ? null : "30.000" },
                        ["audio"] = null,
                    },
                });
            case "findMediaStream":
                var media = store.Media.FirstOrDefault(m => m.Id == (int?)p["mediaId"]);
                if (media == null) return request.Error(7, "Media id not found: " + p["mediaId"]);
                if (media.Type == "Snapshot") return request.Error(8, "Media not streamable: " + media.Id);
                return request.Data(new JsonObject { ["mediaStreamUrl"] = $"rtsp://{host}/telvonex-media/media.amp?mediaid={media.Id}" });
            default:
                return request.Error(6, "Method not found");
        }
    }

    private static bool InInterval(DateTime time, JsonNode start, JsonNode end)
        => (start == null || time >= Time(start)) && (end == null || time <= Time(end));

    private static DateTime Time(JsonNode node)
        => DateTime.Parse((string)node, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

    private static JsonObject Page<T>(JsonCgiRequest request, List<T> found, int outOfBounds, Func<T, JsonNode> item)
    {
        int start = (int?)request.Params["startIndex"] ?? 0;
        if (start < 0 || start > found.Count) return request.Error(outOfBounds, "Index out of bounds: " + start);
        int count = Math.Min((int?)request.Params["maxItems"] ?? found.Count, found.Count - start);
        return request.Data(new JsonObject
        {
            ["startIndex"] = start,
            ["moreItems"] = start + count < found.Count,
            ["items"] = new JsonArray(found.Skip(start).Take(count).Select(item).ToArray()),
        });
    }
}
