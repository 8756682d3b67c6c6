// Camera stand-in: the parameter tree behind param.cgi, as full names (root.Group.Sub.Name) and text
// values. Groups under Brand and Properties are read-only, as on a device.
namespace Telvonex.Stubs.Camera;

public sealed class ParameterStore
{
    private readonly SortedDictionary<string, string> values = new(StringComparer.OrdinalIgnoreCase);
    private readonly object sync = new();

    public ParameterStore(CameraOptions options)
    {
        Set("root.Brand.Brand", "Telvonex");
        Set("root.Brand.ProdFullName", options.Model);
        Set("root.Brand.ProdNbr", "SC-1");
        Set("root.Brand.ProdType", "Network Camera");
        Set("root.Properties.Firmware.Version", "10.12.1");
        Set("root.Properties.System.SerialNumber", options.SerialNumber);
        Set("root.Properties.Image.Resolution", "1920x1080,1280x720,640x480,320x240");
        Set("root.Properties.API.HTTP.Version", "3");
        Set("root.Properties.ZipStream.ZipStream", "yes");
        Set("root.Properties.API.ClientNotes.ClientNotes", "yes");
        Set("root.Network.HostName", "standin-camera");
        Set("root.Network.eth0.IPAddress", "127.0.0.1");
        Set("root.Network.eth0.SubnetMask", "255.0.0.0");
        Set("root.Network.BootProto", "dhcp");
        Set("root.Network.IPAddress", "127.0.0.1");
        Set("root.Network.SubnetMask", "255.0.0.0");
        Set("root.Network.DefaultRouter", "127.0.0.1");
        Set("root.Network.Resolver.ObtainFromDHCP", "yes");
        Set("root.Network.VolatileHostName.ObtainFromDHCP", "yes");
        Set("root.Network.Interface.I0.dot1x.Enabled", "no");
        Set("root.Network.Interface.I0.dot1x.EAPOLVersion", "1");
        Set("root.Network.Interface.I0.dot1x.EAPTLS.Identity", "");
        Set("root.Image.I0.Appearance.Resolution", "1920x1080");
        Set("root.Image.I0.Appearance.Compression", "30");
        Set("root.Image.I0.Appearance.Rotation", "0");
        Set("root.Image.I0.Stream.FPS", "30");
        Set("root.Image.I0.Text.TextEnabled", "no");
        Set("root.ImageSource.I0.Sensor.Exposure", "auto");
        Set("root.ImageSource.I0.Sensor.ExposureValue", "50");
        Set("root.ImageSource.I0.Sensor.Brightness", "50");
        Set("root.ImageSource.I0.DayNight.IrCutFilter", "auto");
        Set("root.Time.NTP.Server", "");
        Set("root.Time.ObtainFromDHCP", "yes");
        Set("root.Time.POSIXTimeZone", "UTC0");
    }

    public void Set(string name, string value)
    {
        lock (sync)
        {
            values[FullName(name)] = value;
        }
    }

    public bool TryGet(string name, out string value)
    {
        lock (sync)
        {
            return values.TryGetValue(FullName(name), out value);
        }
    }

    public string Get(string name) => TryGet(name, out string value) ? value : null;

    public bool Exists(string name) => TryGet(name, out _);

    public static bool IsReadOnly(string name)
    {
        string full = FullName(name);
        return full.StartsWith("root.Brand.", StringComparison.OrdinalIgnoreCase) || full.StartsWith("root.Properties.", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The parameters of a group (or the one parameter of that name); empty when none.</summary>
    public List<KeyValuePair<string, string>> List(string group)
    {
        string full = FullName(group);
        lock (sync)
        {
            return values.Where(kv => full == "root" || kv.Key.Equals(full, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(full + ".", StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    /// <summary>Removes a group or a parameter; false when there is none.</summary>
    public bool Remove(string group)
    {
        lock (sync)
        {
            var names = List(group).Select(kv => kv.Key).ToList();
            foreach (string name in names)
            {
                values.Remove(name);
            }

            return names.Count > 0;
        }
    }

    /// <summary>Puts the writable parameters back to their start values, but for those <paramref name="keep"/> names.</summary>
    public void Reset(CameraOptions options, Func<string, bool> keep)
    {
        var start = new ParameterStore(options);
        lock (sync)
        {
            foreach (string name in values.Keys.Where(n => !IsReadOnly(n) && !keep(n)).ToList())
            {
                values.Remove(name);
            }

            foreach (var parameter in start.values.Where(p => !IsReadOnly(p.Key) && !keep(p.Key)))
            {
                values[parameter.Key] = parameter.Value;
            }
        }
    }

    /// <summary>Adds a group below a parent, named by the template's first letter and the first free index.</summary>
    public string Add(string parent, string template, IEnumerable<KeyValuePair<string, string>> parameters)
    {
        lock (sync)
        {
            string prefix = char.ToUpperInvariant(template[0]).ToString();
            int index = 0;
            while (List(parent + "." + prefix + index).Count > 0)
            {
                index++;
            }

            string name = prefix + index;
            string group = FullName(parent) + "." + name;
            values[group + ".Template"] = template;
            foreach (var parameter in parameters)
            {
                string key = FullName(parameter.Key);
                string parentFull = FullName(parent) + ".";
                string relative = key.StartsWith(parentFull, StringComparison.OrdinalIgnoreCase) ? key.Substring(parentFull.Length) : key.Substring("root.".Length);
                // A name given as <parent>.<template-letter>.X or <parent>.X lands in the new group.
                int dot = relative.IndexOf('.');
                if (dot > 0 && relative.Substring(0, dot).Equals(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    relative = relative.Substring(dot + 1);
                }

                values[group + "." + relative] = parameter.Value;
            }

            return name;
        }
    }

    public static string FullName(string name)
    {
        name = (name ?? string.Empty).Trim();
        return name.Equals("root", StringComparison.OrdinalIgnoreCase) || name.StartsWith("root.", StringComparison.OrdinalIgnoreCase) ? name : "root." + name;
    }
}
