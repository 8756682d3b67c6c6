// Camera stand-in: telvonex-cgi/applications/{list,control,upload,license}.cgi and vaconfig.cgi
// (list, get, modify).
// An uploaded package is taken to be a text whose first line is the application's name (the stand-in's
// own convention). Licence keys are always refused (error 21), as no licence can be had here.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class ApplicationsCgi
{
    public sealed class State
    {
        public readonly Dictionary<string, bool> Running = new(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, XElement> Configuration = new(StringComparer.OrdinalIgnoreCase);
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("/telvonex-cgi/applications/list.cgi", (CameraState state) => Results.Text(List(state.Feature<State>()), "text/xml"));
        app.MapMethods("/telvonex-cgi/applications/control.cgi", new[] { "GET", "POST" }, ControlAsync);
        app.MapPost("/telvonex-cgi/applications/upload.cgi", UploadAsync);
        app.MapPost("/telvonex-cgi/applications/license.cgi", () => Results.Text("Error: 21"));
        app.MapMethods("/telvonex-cgi/vaconfig.cgi", new[] { "GET", "POST" }, ConfigurationAsync);
    }

    private static string List(State apps)
    {
        var reply = new XElement("reply", new XAttribute("result", "ok"));
        lock (apps)
        {
            foreach (var app in apps.Running)
            {
                // Every application gets the same fixed Vendor, Version, ApplicationID and
                // License, whatever package was uploaded.
                reply.Add(new XElement("application",
                    new XAttribute("name", app.Key), new XAttribute("Name", app.Key), new XAttribute("NiceName", app.Key),
                    new XAttribute("Vendor", "Stand-in"), new XAttribute("Version", "1.0"), new XAttribute("ApplicationID", "1"),
                    new XAttribute("License", "None"), new XAttribute("Status", app.Value ? "Running" : "Stopped"),
                    new XAttribute("ConfigurationPage", "")));
            }
        }

        return reply.ToString();
    }

    private static async Task<IResult> ControlAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        string package = arguments.Get("package") ?? string.Empty;
        var apps = state.Feature<State>();
        lock (apps)
        {
            if (!apps.Running.TryGetValue(package, out bool running))
            {
                return Results.Text("Error: 4");
            }

            switch (arguments.Get("action"))
            {
                case "start":
                    if (running) return Results.Text("Error: 6");
                    apps.Running[package] = true;
                    return Results.Text("OK");
                case "stop":
                    if (!running) return Results.Text("Error: 7");
                    apps.Running[package] = false;
                    return Results.Text("OK");
                case "remove":
                    apps.Running.Remove(package);
                    return Results.Text("OK");
                default:
                    return Results.Text("Error: 10");
            }
        }
    }

    private static async Task<IResult> UploadAsync(HttpContext context, CameraState state)
    {
        if (!context.Request.HasFormContentType)
        {
            return Results.Text("Error: 1");
        }

        var form = await context.Request.ReadFormAsync();
        var file = form.Files.FirstOrDefault();
        if (file == null)
        {
            return Results.Text("Error: 1");
        }

        using var reader = new StreamReader(file.OpenReadStream());
        string name = (await reader.ReadLineAsync())?.Trim();
        if (string.IsNullOrEmpty(name) || name.Any(char.IsWhiteSpace))
        {
            return Results.Text("Error: 1");
        }

        var apps = state.Feature<State>();
        lock (apps)
        {
            apps.Running[name] = false;
        }

        return Results.Text("OK");
    }

    private static async Task<IResult> ConfigurationAsync(HttpContext context, CameraState state)
    {
        // A POST carries "action=modify&name=..." on its first body line and the configuration after it.
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        string name = arguments.Get("name") ?? string.Empty;
        string action = arguments.Get("action");
        var apps = state.Feature<State>();
        XElement reply;
        if (action == "list")
        {
            return Results.Text(List(apps), "text/xml");
        }

        if (action == "modify")
        {
            string body = await CgiRequest.ReadBodyAsync(context);
            body = body.Contains('\n') ? body.Substring(body.IndexOf('\n') + 1) : string.Empty;
            lock (apps)
            {
                if (!apps.Running.ContainsKey(name))
                {
                    reply = new XElement("reply", new XAttribute("result", "error"), new XElement("error", new XAttribute("type", "no_such_application"), new XAttribute("message", "No such application: " + name)));
                }
                else
                {
                    try
                    {
                        apps.Configuration[name] = XElement.Parse(body);
                        reply = new XElement("reply", new XAttribute("result", "ok"));
                    }
                    catch (System.Xml.XmlException e)
                    {
                        reply = new XElement("reply", new XAttribute("result", "error"), new XElement("error", new XAttribute("type", "bad_request"), new XAttribute("message", e.Message)));
                    }
                }
            }
        }
        else
        {
            lock (apps)
            {
                reply = apps.Configuration.TryGetValue(name, out XElement configuration)
                    ? new XElement("reply", new XAttribute("result", "ok"), new XElement(configuration))
                    : new XElement("reply", new XAttribute("result", "error"), new XElement("error", new XAttribute("type", "no_such_application"), new XAttribute("message", "No configuration for " + name)));
            }
        }

        return Results.Text(reply.ToString(), "text/xml");
    }
}
