// Camera stand-in: telvonex-cgi/apidiscovery.cgi (getApiList, getSupportedVersions): the JSON APIs
// this stand-in answers.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class ApiDiscoveryCgi
{
    /// <summary>The APIs listed (id, version, name); features that add a JSON API add a line here.</summary>
    public static readonly List<(string Id, string Version, string Name)> Apis = new()
    {
        ("api-discovery", "1.0", "API Discovery Service"),
        ("basic-device-info", "1.1", "Basic Device Information"),
        ("param-cgi", "1.0", "Legacy Parameter Handling"),
    };

    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/apidiscovery.cgi", HandleAsync);

    private static async Task HandleAsync(HttpContext context)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        switch (request.Method)
        {
            case "getApiList":
                var list = new JsonArray();
                lock (Apis)
                {
                    foreach (var api in Apis)
                    {
                        list.Add(new JsonObject { ["id"] = api.Id, ["version"] = api.Version, ["name"] = api.Name, ["docLink"] = "" });
                    }
                }

                await request.DataAsync(context, new JsonObject { ["apiList"] = list });
                break;
            case "getSupportedVersions":
            case "getSupportedApiVersions":
                await request.DataAsync(context, new JsonObject { ["apiVersions"] = new JsonArray("1.0") });
                break;
            default:
                await request.ErrorAsync(context, 2004, "Method not supported");
                break;
        }
    }
}
