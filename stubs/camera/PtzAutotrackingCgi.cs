// Camera stand-in: PTZ autotracking (JSON API 1.0, setAutotrackingTarget) on both paths, the v2
// application's local/telvonex-ptz-autotracking/settings.fcgi and the v3 telvonex-cgi/ptz-autotracking/admin.cgi.
// The tracker knows the objects in Objects; a target it does not know gives 1101 (invalid object id).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class PtzAutotrackingCgi
{
    public sealed class State
    {
        /// <summary>Ids of the objects the tracker sees (as the analytics metadata channel would give them).</summary>
        public readonly HashSet<int> Objects = new() { 11, 12 };
        public int? Target;
    }

    public static void Map(WebApplication app)
    {
        app.MapPost("/local/telvonex-ptz-autotracking/settings.fcgi", HandleAsync);
        app.MapPost("/telvonex-cgi/ptz-autotracking/admin.cgi", HandleAsync);
    }

    private static async Task HandleAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var tracking = state.Feature<State>();
        JsonObject reply;
        lock (tracking)
        {
            int? target = (int?)request.Params["targetId"];
            if (request.Method != "setAutotrackingTarget") reply = request.Error(2, "Method not found");
            else if (target is not { } id || !tracking.Objects.Contains(id)) reply = request.Error(1101, "Invalid object id: " + target);
            else
            {
                tracking.Target = id;
                reply = request.Data(new JsonObject());
            }
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }
}
