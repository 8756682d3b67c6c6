// Camera stand-in: telvonex-cgi/configuration/push (JSON API 0.1), external triggers (create, update,
// activate, deactivate, list, delete), push targets and push actions (create, update, list, delete;
// kept as the fields sent); triggers and targets list the actions that name them. An unknown trigger
// id gives 7 (trigger id not found), target id 8, action id 9; activating an active trigger 11,
// deactivating an inactive one 12.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

/// <summary>
/// Each request is handled under a lock on the shared State. Checks run in a fixed order: API
/// version (5), trigger id for trigger methods (7), action id for update or delete (9), target id
/// where one is named (8), then every listed trigger id (7). Targets and actions share one code
/// path through a tuple of their dictionary, fields and id name. Create stores defaults plus the
/// sent fields under a new Guid. Update overwrites only the fields present. Listing copies each
/// item and adds its id and, for targets, the actions naming it.
/// </summary>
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
        public readonly Dictionary<Guid, JsonObject> Targets = new(), Actions = new();
    }

    private static readonly string[] TargetFields = { "description", "destination" };
    private static readonly string[] ActionFields = { "description", "mediaProducer", "mediaOptions", "triggerIds", "targetId", "enabled", "preBufferLength", "postBufferLength", "failoverRecording" };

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
        Guid.TryParse((string)p["targetId"], out Guid targetId);
        Guid.TryParse((string)p["actionId"], out Guid actionId);
        push.Targets.TryGetValue(targetId, out var target);
        push.Actions.TryGetValue(actionId, out var action);
        if (request.Method is "updatePushAction" or "deletePushAction" && action == null) return request.Error(9, "Action id not found: " + actionId);
        bool namesTarget = request.Method is "updatePushTarget" or "deletePushTarget" || (request.Method is "createPushAction" or "updatePushAction" && p["targetId"] != null);
        if (namesTarget && target == null) return request.Error(8, "Target id not found: " + targetId);
        if (request.Method is "createPushAction" or "updatePushAction" && p["triggerIds"] is JsonArray triggerIds && !triggerIds.All(t => push.Triggers.Keys.Any(k => Names(t, k))))
        {
            return request.Error(7, "Trigger id not found: " + triggerIds.ToJsonString());
        }

        bool isTarget = request.Method?.Contains("PushTarget") == true;
        var (items, fields, idField, itemId, item) = isTarget ? (push.Targets, TargetFields, "targetId", targetId, target) : (push.Actions, ActionFields, "actionId", actionId, action);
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
                        ["associatedActions"] = Naming(push, "triggerIds", t.Key), ["activated"] = t.Value.Activated,
                    }).ToArray()),
                });
            case "createPushTarget" or "createPushAction":
                var newItem = Guid.NewGuid();
                items[newItem] = Copy(p, fields, isTarget ? new JsonObject { ["description"] = "", ["destination"] = "" } : new JsonObject { ["enabled"] = false, ["preBufferLength"] = 0, ["postBufferLength"] = 0 });
                return request.Data(new JsonObject { [idField] = newItem.ToString() });
            case "updatePushTarget" or "updatePushAction":
                Copy(p, fields, item);
                return request.Data(new JsonObject());
            case "deletePushTarget" or "deletePushAction":
                items.Remove(itemId);
                return request.Data(new JsonObject());
            case "getPushTargets" or "getPushActions":
                return List(request, items, idField, isTarget ? key => Naming(push, "targetId", key) : null);
            default:
                return request.Error(6, "Method not found");
        }
    }

    /// <summary>Whether a JSON id, or any id of a JSON list, is the given id.</summary>
    private static bool Names(JsonNode node, Guid id) => node is JsonArray list ? list.Any(n => Names(n, id)) : Guid.TryParse((string)node, out Guid named) && named == id;

    /// <summary>The ids of the push actions whose field (triggerIds or targetId) names the id.</summary>
    private static JsonArray Naming(State push, string field, Guid id) =>
        new(push.Actions.Where(a => Names(a.Value[field], id)).Select(a => (JsonNode)a.Key.ToString()).ToArray());

    private static JsonObject Copy(JsonObject from, string[] fields, JsonObject into)
    {
        foreach (string field in fields.Where(f => from[f] != null))
        {
            into[field] = from[field].DeepClone();
        }

        return into;
    }

    /// <summary>The items with their ids and, for targets, the actions that name them.</summary>
    private static JsonObject List(JsonCgiRequest request, Dictionary<Guid, JsonObject> items, string idField, Func<Guid, JsonArray> associatedActions) =>
        request.Data(new JsonObject
        {
            ["items"] = new JsonArray(items.Select(i =>
            {
                var item = (JsonObject)i.Value.DeepClone();
                item[idField] = i.Key.ToString();
                if (associatedActions != null) item["associatedActions"] = associatedActions(i.Key);
                return (JsonNode)item;
            }).ToArray()),
        });
}
