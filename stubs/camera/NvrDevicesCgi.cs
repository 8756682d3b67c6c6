// Camera stand-in: the devices a recorder stores for (telvonex-cgi/nvr/device/*: create, update,
// delete, list, seteventsenabled), their network shares (nvr/device/share/*) and the recorder's own
// disk (nvr/disk/getdiskinformation, getdisksmartstatus). Codes: 20 too many devices (16), 40 invalid
// MAC (12 hexadecimal digits), 50 a share is still connected, 60 no such device.
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class NvrDevicesCgi
{
    public sealed class Device
    {
        public string Description = "", Address, UserName, Password;
        public bool EventsEnabled;
        public (string Description, string Password, int Quota)? Share;
    }

    public sealed class State
    {
        public readonly SortedDictionary<string, Device> Devices = new(StringComparer.OrdinalIgnoreCase);
    }

    public static void Map(WebApplication app)
    {
        foreach (string path in new[] { "device/create", "device/update", "device/delete", "device/list", "device/seteventsenabled",
                     "device/share/add", "device/share/update", "device/share/remove", "device/share/list", "disk/getdiskinformation", "disk/getdisksmartstatus" })
        {
            app.MapGet($"/telvonex-cgi/nvr/{path}.cgi", (HttpContext context, CameraState state) => Handle(path, context.Request.Query, state.Feature<State>()));
        }
    }

    private static IResult Reply(params object[] content) => Results.Text(new XElement("NvrResponse", new XAttribute("SchemaVersion", "1.0"), content).ToString(), "text/xml");

    private static IResult Code(int code) => code == 0
        ? Reply(new XElement("GeneralSuccess"))
        : Reply(new XElement("GeneralError", new XElement("ErrorCode", code), new XElement("Description", "Error " + code)));

    private static bool IsMac(string mac) => mac is { Length: 12 } && mac.All(Uri.IsHexDigit);

    private static IResult Handle(string path, IQueryCollection q, State nvr)
    {
        lock (nvr)
        {
            string mac = q["mac"];
            nvr.Devices.TryGetValue(mac ?? string.Empty, out var device);
            switch (path)
            {
                case "device/create":
                    if (!IsMac(mac)) return Code(40);
                    if (device == null && nvr.Devices.Count >= 16) return Code(20);
                    nvr.Devices[mac] = new Device { Description = q["description"], Address = q["address"], UserName = q["username"], Password = q["password"] };
                    return Code(0);
                case "device/update":
                    if (device == null) return Code(60);
                    device.Description = q.ContainsKey("description") ? q["description"] : device.Description;
                    device.Address = q.ContainsKey("address") ? q["address"] : device.Address;
                    return Code(0);
                case "device/delete":
                    if (device == null) return Code(60);
                    if (device.Share != null) return Code(50);
                    nvr.Devices.Remove(mac);
                    return Code(0);
                case "device/list":
                    return Reply(new XElement("ListDevicesSuccess", nvr.Devices.Select(d => new XElement("Device",
                        new XElement("Mac", d.Key), new XElement("Description", d.Value.Description ?? ""), d.Value.Address == null ? null : new XElement("Address", d.Value.Address)))));
                case "device/seteventsenabled":
                    if (device == null) return Code(60);
                    device.EventsEnabled = q["enabled"] == "yes";
                    return Code(0);
                case "device/share/add":
                    if (device == null) return Code(60);
                    device.Share = (q["description"], q["password"], int.TryParse(q["quota"], out int quota) ? quota : 0);
                    return Reply(new XElement("CreateNetworkShareSuccess", new XElement("SharePath", @"\\nvr\" + mac), new XElement("UserName", mac), new XElement("Password", device.Share.Value.Password ?? "")));
                case "device/share/update":
                    if (device?.Share == null) return Code(60);
                    var share = device.Share.Value;
                    device.Share = (q.ContainsKey("description") ? q["description"] : share.Description, q.ContainsKey("password") ? q["password"] : share.Password,
                        int.TryParse(q["quota"], out int newQuota) ? newQuota : share.Quota);
                    return Code(0);
                case "device/share/remove":
                    if (device?.Share == null) return Code(60);
                    device.Share = null;
                    return Code(0);
                case "device/share/list":
                    return Reply(new XElement("ListNetworkSharesSuccess", nvr.Devices.Where(d => d.Value.Share != null).Select(d => new XElement("Share",
                        new XElement("SharePath", @"\\nvr\" + d.Key), new XElement("Mac", d.Key), new XElement("UserName", d.Key),
                        new XElement("Description", d.Value.Share.Value.Description ?? ""), new XElement("Quota", d.Value.Share.Value.Quota), new XElement("UsedSize", 0)))));
                case "disk/getdiskinformation":
                    return Reply(new XElement("GetDiskInformationSuccess", new XElement("HDDModel", "Stand-in HDD"), new XElement("HDDSerial", "HDD0001"),
                        new XElement("HDDPosition", "internal"), new XElement("HDDCapacity", 4000000), new XElement("HDDUsedCapacity", 1200), new XElement("HDDFileSystem", "ext4")));
                case "disk/getdisksmartstatus":
                    return Reply(new XElement("GetDiskSmartStatusSuccess", new XElement("SMARTStatus", "true"), new XElement("DiskTemp", 38)));
                default:
                    return Results.NotFound();
            }
        }
    }
}
