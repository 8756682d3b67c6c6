// Camera stand-in: telvonex-cgi/configuration/push (JSON API 0.1), external triggers: create, update,
// activate, deactivate, list, delete. An unknown trigger id gives 7 (trigger id not found); activating
// an active trigger 11, deactivating an inactive one 12.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class MediaPushCgi
{
    public sealed class Trigger
    {
        public string Description = "";
        public bool Enabled = true, Activated;
    }

    public sealed class State
    {
        public readonly Dictionary<Guid, Trigger> Triggers = new();
    }

    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/configuration/push", async (HttpContext context, CameraState state) =>
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var push = state.Feature<State>();
        JsonObject reply;
        lock (push)
        {
            reply = Handle(request, push);
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    });

    private static JsonObject Handle(JsonCgiRequest request, State push)
    {
        var p = request.Params;
        if (request.ApiVersion != "0.1") return request.Error(5, "Invalid API version");
        Guid.TryParse((string)p["triggerId"], out Guid id);
        push.Triggers.TryGetValue(id, out var trigger);
        bool needsTrigger = request.Method is "updateExternalTrigger" or "activateExternalTrigger" or "deactivateExternalTrigger" or "deleteExternalTrigger";
        if (needsTrigger && trigger == null) return request.Error(7, "Trigger id not found: " + id);
        switch (request.Method)
        {
            case "createExternalTrigger":
                var newId = Guid.NewGuid();
                push.Triggers[newId] = new Trigger { Description = (string)p["description"] ?? "", Enabled = (bool?)p["enabled"] ?? true };
                return request.Data(new JsonObject { ["triggerId"] = newId.ToString() });
            case "updateExternalTrigger":
                trigger.Description = (string)p["description"] ?? trigger.Description;
                trigger.Enabled = (bool?)p["enabled"] ?? trigger.Enabled;
                return request.Data(new JsonObject());
            case "activateExternalTrigger":
                if (trigger.Activated) return request.Error(11, "Trigger already active");
                trigger.Activated = true;
                return request.Data(new JsonObject());
            case "deactivateExternalTrigger":
                if (!trigger.Activated) return request.Error(12, "Trigger not active");
                trigger.Activated = false;
                return request.Data(new JsonObject());
            case "deleteExternalTrigger":
                push.Triggers.Remove(id);
                return request.Data(new JsonObject());
            case "getExternalTriggers":
                return request.Data(new JsonObject
                {
                    ["items"] = new JsonArray(push.Triggers.Select(t => (JsonNode)new JsonObject
                    {
                        ["triggerId"] = t.Key.ToString(), ["description"] = t.Value.Description, ["enabled"] = t.Value.Enabled,
                        ["associatedActions"] = new JsonArray(), ["activated"] = t.Value.Activated,
                    }).ToArray()),
                });
            default:
                return request.Error(6, "Method not found");
        }
    }
}
