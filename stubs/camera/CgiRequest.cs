// Camera stand-in: reads a CGI request's arguments from its query and, for form-like bodies, its body
// (the clients post "a=b&c=d" as text/plain or form data).
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace Telvonex.Stubs.Camera;

public static class CgiRequest
{
    public static async Task<List<KeyValuePair<string, string>>> ReadArgumentsAsync(HttpContext context)
    {
        var result = new List<KeyValuePair<string, string>>();
        foreach (var item in context.Request.Query)
        {
            foreach (string value in item.Value)
            {
                result.Add(new(item.Key, value));
            }
        }

        string contentType = context.Request.ContentType ?? string.Empty;
        if (HttpMethods.IsPost(context.Request.Method) && !contentType.Contains("json") && !contentType.Contains("multipart") && !contentType.Contains("xml"))
        {
            string body = await ReadBodyAsync(context);
            // The first line holds the arguments; what follows a newline is content (see CgiClient).
            string first = body.Split('\n')[0];
            foreach (var item in QueryHelpers.ParseQuery(first))
            {
                foreach (string value in item.Value)
                {
                    result.Add(new(item.Key, value));
                }
            }
        }

        return result;
    }

    public static string Get(this List<KeyValuePair<string, string>> arguments, string name) =>
        arguments.FirstOrDefault(kv => kv.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;

    public static async Task<string> ReadBodyAsync(HttpContext context)
    {
        context.Request.EnableBuffering();
        context.Request.Body.Position = 0;
        using var reader = new StreamReader(context.Request.Body, leaveOpen: true);
        string body = await reader.ReadToEndAsync();
        context.Request.Body.Position = 0;
        return body;
    }

    public static Task TextAsync(this HttpContext context, string text, string contentType = "text/plain")
    {
        context.Response.ContentType = contentType;
        return context.Response.WriteAsync(text);
    }
}
