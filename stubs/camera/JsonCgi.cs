// Camera stand-in: helpers for the JSON CGI APIs ({"apiVersion","method","params"} in, {"data"} or
// {"error":{"code","message"}} out).
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

/// <summary>
/// ReadAsync turns an empty or non-object body into an empty object, and Data and Error wrap a
/// reply with the request's apiVersion and method for WriteAsync to send.
/// </summary>
public sealed class JsonCgiRequest
{
    public string ApiVersion { get; init; }
    public string Method { get; init; }
    public string Context { get; init; }
    public JsonObject Params { get; init; }
    public JsonObject Root { get; init; }

    public static async Task<JsonCgiRequest> ReadAsync(HttpContext context)
    {
        string body = await CgiRequest.ReadBodyAsync(context);
        JsonObject root = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
        return new JsonCgiRequest
        {
            ApiVersion = (string)root["apiVersion"],
            Method = (string)root["method"],
            Context = (string)root["context"],
            Params = root["params"] as JsonObject ?? new JsonObject(),
            Root = root,
        };
    }

    public JsonObject Data(object data) =>
        new JsonObject { ["apiVersion"] = ApiVersion, ["method"] = Method, ["data"] = data as JsonNode ?? JsonSerializer.SerializeToNode(data) };

    public JsonObject Error(int code, string message) =>
        new JsonObject { ["apiVersion"] = ApiVersion, ["method"] = Method, ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };

    public Task DataAsync(HttpContext context, object data) => WriteAsync(context, Data(data));

    public Task ErrorAsync(HttpContext context, int code, string message) => WriteAsync(context, Error(code, message));

    public static Task WriteAsync(HttpContext context, JsonObject reply)
    {
        context.Response.ContentType = "application/json";
        return context.Response.WriteAsync(reply.ToJsonString());
    }
}
