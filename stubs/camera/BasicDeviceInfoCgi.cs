// Camera stand-in: telvonex-cgi/basicdeviceinfo.cgi (getAllProperties, getProperties,
// getSupportedVersions), the properties read from the parameter store.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class BasicDeviceInfoCgi
{
    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/basicdeviceinfo.cgi", HandleAsync);

    private static async Task HandleAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var store = state.Parameters;
        // Architecture, BuildDate, HardwareID, Soc, SocSerialNumber and WebURL are fixed here, not
        // read from the parameter store.
        var properties = new JsonObject
        {
            ["Architecture"] = "aarch64",
            ["Brand"] = store.Get("root.Brand.Brand"),
            ["BuildDate"] = "Dec 01 2026 00:00",
            ["HardwareID"] = "7A1",
            ["ProdFullName"] = store.Get("root.Brand.ProdFullName"),
            ["ProdNbr"] = store.Get("root.Brand.ProdNbr"),
            ["ProdShortName"] = store.Get("root.Brand.ProdNbr"),
            ["ProdType"] = store.Get("root.Brand.ProdType"),
            ["ProdVariant"] = "",
            ["SerialNumber"] = store.Get("root.Properties.System.SerialNumber"),
            ["Soc"] = "Stand-in SoC",
            ["SocSerialNumber"] = "00000000-00000000",
            ["Version"] = store.Get("root.Properties.Firmware.Version"),
            ["WebURL"] = "http://127.0.0.1/",
        };

        switch (request.Method)
        {
            case "getAllProperties":
                await request.DataAsync(context, new JsonObject { ["propertyList"] = properties });
                break;
            case "getProperties":
                if (request.Params["propertyList"] is not JsonArray wanted)
                {
                    await request.ErrorAsync(context, 4002, "Required parameter missing or invalid: propertyList");
                    break;
                }

                var selected = new JsonObject();
                foreach (string name in wanted.Select(n => (string)n))
                {
                    if (properties.TryGetPropertyValue(name, out var value))
                    {
                        selected[name] = value?.DeepClone();
                    }
                }

                await request.DataAsync(context, new JsonObject { ["propertyList"] = selected });
                break;
            case "getSupportedVersions":
                await request.DataAsync(context, new JsonObject { ["apiVersions"] = new JsonArray("1.0", "1.1") });
                break;
            default:
                await request.ErrorAsync(context, 2004, "Method not supported");
                break;
        }
    }
}
