// Camera stand-in: telvonex-cgi/admin/param.cgi (list, update, add, remove, listdefinitions) over the
// in-memory parameter store, answering in the device's text format.
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class ParamCgi
{
    private static readonly string[] Reserved = { "action", "usergroup", "responseformat", "group", "template", "listformat" };

    public static void Map(WebApplication app)
    {
        app.MapMethods("/telvonex-cgi/admin/param.cgi", new[] { "GET", "POST" }, HandleAsync);
        app.MapMethods("/telvonex-cgi/param.cgi", new[] { "GET", "POST" }, HandleAsync);
    }

    private static async Task HandleAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        var store = state.Parameters;
        string action = arguments.Get("action")?.ToLowerInvariant();
        var given = arguments.Where(kv => !Reserved.Contains(kv.Key, StringComparer.OrdinalIgnoreCase)).ToList();
        var reply = new StringBuilder();

        switch (action)
        {
            case "list":
                foreach (string group in (arguments.Get("group") ?? "root").Split(','))
                {
                    var found = store.List(group);
                    if (found.Count == 0)
                    {
                        reply.Append($"# Error: Error -1 getting param in group '{group}'\n");
                    }

                    foreach (var parameter in found)
                    {
                        reply.Append($"{parameter.Key}={parameter.Value}\n");
                    }
                }

                break;

            case "update":
                var refused = given.Where(kv => !store.Exists(kv.Key) || ParameterStore.IsReadOnly(kv.Key)).ToList();
                foreach (var parameter in given.Except(refused))
                {
                    store.Set(parameter.Key, parameter.Value);
                }

                foreach (var parameter in refused)
                {
                    reply.Append($"# Error: Error setting '{ParameterStore.FullName(parameter.Key)}' to '{parameter.Value}'!\n");
                }

                if (refused.Count == 0)
                {
                    reply.Append("OK");
                }

                break;

            case "add":
                string parent = arguments.Get("group");
                string template = arguments.Get("template");
                if (string.IsNullOrWhiteSpace(parent) || string.IsNullOrWhiteSpace(template) || store.List(parent).Count == 0)
                {
                    reply.Append($"# Error: Error -1 adding group to '{parent}'\n");
                }
                else
                {
                    reply.Append(store.Add(parent, template, given)).Append(" OK");
                }

                break;

            case "remove":
                var missing = (arguments.Get("group") ?? string.Empty).Split(',').Where(group => !store.Remove(group)).ToList();
                reply.Append(missing.Count == 0 ? "OK" : $"# Error: Error -1 removing group '{string.Join(",", missing)}'\n");
                break;

            case "listdefinitions":
                await context.TextAsync(ListDefinitions(store, arguments.Get("group")), "text/xml");
                return;

            default:
                reply.Append($"# Error: Unknown action '{action}'\n");
                break;
        }

        await context.TextAsync(reply.ToString());
    }

    /// <summary>The parameter definitions in the definitions schema: one group element a group level; int, bool or string types from the values.</summary>
    private static string ListDefinitions(ParameterStore store, string group)
    {
        XNamespace ns = "http://www.telvonex.com/ParameterDefinitionsSchema";
        var root = new XElement(ns + "group", new XAttribute("name", "root"));
        foreach (var parameter in store.List(group ?? "root"))
        {
            string[] parts = parameter.Key.Split('.');
            XElement parentElement = root;
            for (int i = 1; i < parts.Length - 1; i++)
            {
                XElement child = parentElement.Elements(ns + "group").FirstOrDefault(e => (string)e.Attribute("name") == parts[i]);
                if (child == null)
                {
                    child = new XElement(ns + "group", new XAttribute("name", parts[i]));
                    parentElement.Add(child);
                }

                parentElement = child;
            }

            XElement type = parameter.Value is "yes" or "no"
                ? new XElement(ns + "bool", new XAttribute("true", "yes"), new XAttribute("false", "no"))
                : int.TryParse(parameter.Value, out _) ? new XElement(ns + "int") : new XElement(ns + "string");
            var typeElement = new XElement(ns + "type", type);
            if (ParameterStore.IsReadOnly(parameter.Key))
            {
                typeElement.Add(new XAttribute("readonly", "true"));
            }

            parentElement.Add(new XElement(ns + "parameter", new XAttribute("name", parts[^1]), new XAttribute("value", parameter.Value), typeElement));
        }

        var document = new XElement(ns + "parameterDefinitions",
            new XElement(ns + "model", store.Get("root.Brand.ProdFullName")),
            new XElement(ns + "firmwareVersion", store.Get("root.Properties.Firmware.Version")),
            root);
        return document.ToString();
    }
}
