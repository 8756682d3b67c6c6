// Camera stand-in: telvonex-cgi/streamprofile.cgi (JSON: list, create, update, remove) over the
// device's in-memory stream profiles. Error codes: 2005 name exists, 2006 no such profile,
// 2104 invalid parameter value (a name with white space).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class StreamProfileCgi
{
    public sealed class State
    {
        public readonly SortedDictionary<string, (string Description, string Parameters)> Profiles = new();
    }

    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/streamprofile.cgi", HandleAsync);

    private static async Task HandleAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var profiles = state.Feature<State>().Profiles;
        JsonArray given = request.Params["streamProfile"] as JsonArray ?? request.Params["streamProfileName"] as JsonArray ?? new JsonArray();
        var names = given.Select(p => (string)p?["name"]).ToList();
        JsonObject reply;
        lock (profiles)
        {
            reply = Handle(request, profiles, given, names);
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }

    private static JsonObject Handle(JsonCgiRequest request, SortedDictionary<string, (string Description, string Parameters)> profiles, JsonArray given, List<string> names)
    {
        {
            switch (request.Method)
            {
                case "list":
                    var listed = new JsonArray();
                    foreach (var profile in profiles.Where(p => names.Count == 0 || names.Contains(p.Key)))
                    {
                        listed.Add(new JsonObject { ["name"] = profile.Key, ["description"] = profile.Value.Description, ["parameters"] = profile.Value.Parameters });
                    }

                    return request.Data(new JsonObject { ["streamProfile"] = listed });
                case "create":
                case "update":
                    foreach (var name in names)
                    {
                        if (string.IsNullOrWhiteSpace(name) || name.Any(char.IsWhiteSpace))
                        {
                            return request.Error(2104, "Invalid parameter value: name");
                        }

                        if (request.Method == "create" && profiles.ContainsKey(name))
                        {
                            return request.Error(2005, "Name already exists: " + name);
                        }

                        if (request.Method == "update" && !profiles.ContainsKey(name))
                        {
                            return request.Error(2006, "Profile does not exist: " + name);
                        }
                    }

                    foreach (var profile in given)
                    {
                        profiles[(string)profile["name"]] = ((string)profile["description"], (string)profile["parameters"]);
                    }

                    return request.Data(new JsonObject());
                case "remove":
                    string missing = names.FirstOrDefault(n => !profiles.ContainsKey(n));
                    if (missing != null)
                    {
                        return request.Error(2006, "Profile does not exist: " + missing);
                    }

                    names.ForEach(n => profiles.Remove(n));
                    return request.Data(new JsonObject());
                default:
                    return request.Error(2102, "Method not supported");
            }
        }
    }
}
