// Camera stand-in: a recorder's NVR CGIs: telvonex-cgi/nvr/system (version, serial number, hardware
// id, capabilities), nvr/network IPv6 configuration, nvr/disk storage volumes, and
// externalipdeviceinfo (the external devices the recorder records, with their event forwarding, and
// the ids of the CA certificates it checks them against).
// Replies: <NvrResponse><GeneralSuccess/></NvrResponse> or <GeneralError><ErrorCode/><Description/>;
// volume codes 170 (exists) and 180 (does not exist); external device code 20 (unknown id).
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class NvrCgi
{
    public sealed class ExternalDevice
    {
        public Dictionary<string, string> Values = new();
        public bool EventsEnabled;
    }

    public sealed class State
    {
        public bool Ipv6Enabled;
        public readonly SortedDictionary<string, int> Volumes = new() { ["S0"] = 30 };
        public readonly SortedDictionary<string, ExternalDevice> Devices = new();
        public string[] CaCertificateIds = Array.Empty<string>();
    }

    private static readonly string[] DeviceFields = { "serialnumber", "description", "username", "password", "address", "protocol", "certvalidation", "port" };

    public static void Map(WebApplication app)
    {
        app.MapGet("/telvonex-cgi/nvr/system/{call}.cgi", (string call, CameraState state) => call switch
        {
            "version" => Reply(new XElement("FirmwareVersion", "\"" + state.Parameters.Get("root.Properties.Firmware.Version") + "\"")),
            "getserialnumber" => Reply(new XElement("SerialNumber", state.Options.SerialNumber)),
            "gethardwareid" => Reply(new XElement("HardwareID", "7A1")),
            "getcapabilities" => Reply(new XElement("GetCapabilitiesSuccess", new XElement("MaxDevices", 16), new XElement("RecordingCapacity", 8000))),
            _ => Results.NotFound(),
        });
        app.MapGet("/telvonex-cgi/nvr/network/{call}.cgi", (string call, HttpContext context, CameraState state) => Network(call, context.Request.Query, state.Feature<State>()));
        foreach (string call in new[] { "create", "update", "delete" })
        {
            app.MapGet($"/telvonex-cgi/nvr/disk/{call}volume.cgi", (HttpContext context, CameraState state) => Volumes(call, context.Request.Query, state.Feature<State>()));
        }

        app.MapGet("/telvonex-cgi/nvr/disk/listvolumes.cgi", (CameraState state) => Volumes("list", null, state.Feature<State>()));
        app.MapGet("/telvonex-cgi/externalipdeviceinfo/{call}.cgi", (string call, HttpContext context, CameraState state) => ExternalDevices(call, context.Request.Query, state.Feature<State>()));
    }

    private static IResult Reply(params object[] content) => Results.Text(new XElement("NvrResponse", new XAttribute("SchemaVersion", "1.0"), content).ToString(), "text/xml");

    private static IResult Success() => Reply(new XElement("GeneralSuccess"));

    private static IResult Error(int code, string description) => Reply(new XElement("GeneralError", new XElement("ErrorCode", code), new XElement("Description", description)));

    private static IResult Network(string call, IQueryCollection q, State nvr)
    {
        lock (nvr)
        {
            switch (call)
            {
                case "getipv6config":
                    return Reply(new XElement("GetIpv6ConfigSuccess", new XElement("Enabled", nvr.Ipv6Enabled ? "yes" : "no"),
                        new XElement("LinkLocalIpv6Address", nvr.Ipv6Enabled ? "fe80::aacc:8eff:fe00:1" : string.Empty)));
                case "setipv6config":
                    if (q["enabled"] != "yes" && q["enabled"] != "no") return Error(140, "Invalid request");
                    nvr.Ipv6Enabled = q["enabled"] == "yes";
                    return Success();
                default:
                    return Results.NotFound();
            }
        }
    }

    private static IResult Volumes(string call, IQueryCollection q, State nvr)
    {
        lock (nvr)
        {
            string id = q?["id"];
            switch (call)
            {
                case "list":
                    return Reply(new XElement("ListVolumesSuccess", nvr.Volumes.Select(v => new XElement("Volume", new XElement("StorageId", v.Key), new XElement("MaxAge", v.Value)))));
                case "create":
                    if (nvr.Volumes.ContainsKey(id)) return Error(170, "Volume already exists");
                    nvr.Volumes[id] = int.TryParse(q["maxage"], out int maxAge) ? maxAge : 0;
                    return Success();
                case "update":
                    if (!nvr.Volumes.ContainsKey(id)) return Error(180, "Volume does not exist");
                    nvr.Volumes[id] = int.TryParse(q["maxage"], out int newMaxAge) ? newMaxAge : 0;
                    return Success();
                case "delete":
                    return nvr.Volumes.Remove(id) ? Success() : Error(180, "Volume does not exist");
                default:
                    return Results.NotFound();
            }
        }
    }

    private static IResult ExternalDevices(string call, IQueryCollection q, State nvr)
    {
        lock (nvr)
        {
            string id = q["id"];
            nvr.Devices.TryGetValue(id ?? string.Empty, out var device);
            switch (call)
            {
                case "list":
                    return Reply(new XElement("ListDevicesSuccess", nvr.Devices.Select(d => new XElement("Device",
                        new XElement("Id", d.Key), new XElement("Serialnumber", d.Value.Values.GetValueOrDefault("serialnumber", "")),
                        new XElement("Description", d.Value.Values.GetValueOrDefault("description", "")), new XElement("Address", d.Value.Values.GetValueOrDefault("address", "")),
                        new XElement("Username", d.Value.Values.GetValueOrDefault("username", "")), new XElement("Protocol", d.Value.Values.GetValueOrDefault("protocol", "rtspt")),
                        new XElement("CertificateValidation", d.Value.Values.GetValueOrDefault("certvalidation", "off")), new XElement("Port", d.Value.Values.GetValueOrDefault("port", "0"))))));
                case "create":
                    if (string.IsNullOrWhiteSpace(id) || device != null) return Error(20, "Invalid or existing id");
                    nvr.Devices[id] = new ExternalDevice { Values = DeviceFields.Where(f => q.ContainsKey(f)).ToDictionary(f => f, f => q[f].ToString()) };
                    return Success();
                case "update":
                    if (device == null) return Error(20, "Unknown id");
                    foreach (string field in DeviceFields.Where(f => q.ContainsKey(f))) device.Values[field] = q[field];
                    return Success();
                case "delete":
                    return nvr.Devices.Remove(id ?? string.Empty) ? Success() : Error(20, "Unknown id");
                case "geteventsenabled":
                    return device == null ? Error(20, "Unknown id") : Reply(new XElement("GetEventsEnabledSuccess", new XElement("EventsEnabled", device.EventsEnabled ? "yes" : "no")));
                case "seteventsenabled":
                    if (device == null) return Error(20, "Unknown id");
                    device.EventsEnabled = string.Equals(q["enabled"], "yes", StringComparison.OrdinalIgnoreCase);
                    return Success();
                case "getcacertificates":
                    return Reply(new XElement("GetCACertificatesSuccess", nvr.CaCertificateIds.Select(c => new XElement("CACertificate", new XElement("Id", c)))));
                case "setcacertificates":
                    nvr.CaCertificateIds = q["certids"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
                    return Success();
                default:
                    return Results.NotFound();
            }
        }
    }
}
