// Camera stand-in: telvonex-cgi/clientnotes/{set,delete,getvalue,getkeys,getgroups}.cgi, notes kept
// by group and key. Each reply is a JSON object whose "Status" is the call's HTTP status code (404
// for a missing group or key) beside "Message" (a value or an error's text), "Keys" ("key:value"
// entries) or "Groups".
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class ClientNotesCgi
{
    public sealed class State
    {
        public readonly SortedDictionary<string, SortedDictionary<string, string>> Groups = new();
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/clientnotes/{call}.cgi", async (HttpContext context, string call, CameraState state) =>
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        var notes = state.Feature<State>();
        JsonObject reply;
        lock (notes)
        {
            reply = Handle(call, arguments.Get("group") ?? string.Empty, arguments.Get("key"), arguments.Get("value"), notes);
        }

        await context.TextAsync(reply.ToJsonString(), "application/json");
    });

    private static JsonObject Handle(string call, string group, string key, string value, State notes)
    {
        notes.Groups.TryGetValue(group, out var keys);
        string found = null;
        bool hasKey = !string.IsNullOrEmpty(key) && keys != null && keys.TryGetValue(key, out found);
        switch (call)
        {
            case "set":
                if (string.IsNullOrEmpty(key)) return Reply(400, "Message", "No key");
                if (keys == null) notes.Groups[group] = keys = new SortedDictionary<string, string>();
                keys[key] = value ?? string.Empty;
                return Reply(200);
            case "delete":
                if (keys == null || (!string.IsNullOrEmpty(key) && !hasKey)) return Reply(404, "Message", "Not found");
                if (string.IsNullOrEmpty(key)) notes.Groups.Remove(group);
                else keys.Remove(key);
                return Reply(200);
            case "getvalue":
                return hasKey ? Reply(200, "Message", found) : Reply(404, "Message", "Not found");
            case "getkeys":
                return keys == null ? Reply(404, "Message", "Not found") : Reply(200, "Keys", new JsonArray(keys.Select(k => (JsonNode)(k.Key + ":" + k.Value)).ToArray()));
            case "getgroups":
                return Reply(200, "Groups", new JsonArray(notes.Groups.Keys.Select(g => (JsonNode)g).ToArray()));
            default:
                return Reply(404, "Message", "No such call");
        }
    }

    private static JsonObject Reply(int status, string name = null, JsonNode content = null)
    {
        var reply = new JsonObject { ["Status"] = status };
        if (name != null) reply[name] = content;
        return reply;
    }
}
