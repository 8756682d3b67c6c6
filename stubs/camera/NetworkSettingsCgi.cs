// Camera stand-in: telvonex-cgi/network_settings.cgi (JSON: getNetworkInfo, setHostnameConfiguration,
// setIPv4AddressConfiguration (eth0 only), setIPv6AddressConfiguration, testWLANStationSettings, setResolverConfiguration,
// setGlobalProxyConfiguration). The host name is the parameter Network.HostName; a static host name with white space is
// refused with 4004 and sub-code 100. The device lists two interfaces: the wired eth0, whose IPv4 settings are the
// parameters Network.BootProto, Network.eth0.IPAddress, Network.eth0.SubnetMask and Network.DefaultRouter, and wlan0, a
// WLAN interface with no access point in reach (its station test times out). An unknown interface gives 5000.
using System.Buffers.Binary;
using System.Net;
using System.Numerics;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class NetworkSettingsCgi
{
    public sealed class State
    {
        public bool UseDhcpHostname;
        public bool UseDhcpResolverInfo = true;
        public JsonArray StaticNameServers = new();
        public JsonArray StaticSearchDomains = new();
        public string StaticDomainName = "";
        public string HttpProxy = "", HttpsProxy = "", NoProxy = "";
        public JsonArray StaticAddresses = new();
        public readonly Dictionary<string, bool> IPv6Enabled = new() { ["eth0"] = true, ["wlan0"] = false };
    }

    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/network_settings.cgi", HandleAsync);

    private static async Task HandleAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var network = state.Feature<State>();
        JsonObject reply;
        lock (network)
        {
            reply = Handle(request, network, state.Parameters);
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    }

    private static JsonObject Handle(JsonCgiRequest request, State network, ParameterStore parameters)
    {
        var p = request.Params;
        switch (request.Method)
        {
            case "getNetworkInfo":
                string hostName = parameters.Get("root.Network.HostName");
                return request.Data(new JsonObject
                {
                    ["system"] = new JsonObject
                    {
                        ["TCPECNMode"] = "acceptOnly",
                        ["hostname"] = new JsonObject { ["useDhcpHostname"] = network.UseDhcpHostname, ["hostname"] = hostName, ["staticHostname"] = hostName },
                        ["resolver"] = new JsonObject
                        {
                            ["useDhcpResolverInfo"] = network.UseDhcpResolverInfo,
                            ["nameServers"] = network.UseDhcpResolverInfo ? new JsonArray("127.0.0.53") : network.StaticNameServers.DeepClone(),
                            ["staticNameServers"] = network.StaticNameServers.DeepClone(),
                            ["maxSupportedStaticNameServers"] = 3,
                            ["searchDomains"] = network.StaticSearchDomains.DeepClone(),
                            ["staticSearchDomains"] = network.StaticSearchDomains.DeepClone(),
                            ["maxSupportedStaticSearchDomains"] = 6,
                            ["domainName"] = network.StaticDomainName,
                            ["staticDomainName"] = network.StaticDomainName,
                        },
                        ["globalProxies"] = new JsonObject { ["httpProxy"] = network.HttpProxy, ["httpsProxy"] = network.HttpsProxy, ["noProxy"] = network.NoProxy },
                    },
                    ["devices"] = new JsonArray(Eth0(network, parameters), Wlan0(network, parameters)),
                });
            case "setHostnameConfiguration":
                string staticHostname = (string)p["staticHostname"];
                if (staticHostname != null && (staticHostname.Length == 0 || staticHostname.Any(char.IsWhiteSpace)))
                {
                    var error = request.Error(4004, "Invalid parameters");
                    error["error"]["details"] = new JsonObject { ["subCode"] = 100 };
                    return error;
                }

                if (p["useDhcpHostname"] is JsonValue useDhcp)
                {
                    network.UseDhcpHostname = (bool)useDhcp;
                }

                if (staticHostname != null)
                {
                    parameters.Set("root.Network.HostName", staticHostname);
                }

                return request.Data(new JsonObject());
            case "setIPv4AddressConfiguration":
                // The stand-in keeps IPv4 settings for the wired eth0 alone; another name gives 5000 (no such device).
                if ((string)p["deviceName"] != "eth0") return request.Error(5000, "No device found for the given device name");
                if ((string)p["configurationMode"] == "dhcp") parameters.Set("root.Network.BootProto", "dhcp");
                if ((string)p["configurationMode"] == "static" && p["staticAddressConfigurations"] is JsonArray { Count: > 0 } addresses)
                {
                    parameters.Set("root.Network.BootProto", "none");
                    parameters.Set("root.Network.eth0.IPAddress", (string)addresses[0]["address"]);
                    parameters.Set("root.Network.eth0.SubnetMask", Mask((int)addresses[0]["prefixLength"]));
                    network.StaticAddresses = (JsonArray)addresses.DeepClone();
                }

                if (p["staticDefaultRouter"] is JsonValue router) parameters.Set("root.Network.DefaultRouter", (string)router);
                return request.Data(new JsonObject());
            case "setIPv6AddressConfiguration":
                string ipv6Device = (string)p["deviceName"] ?? "";
                if (!network.IPv6Enabled.ContainsKey(ipv6Device)) return request.Error(5000, "No device found for the given device name");
                network.IPv6Enabled[ipv6Device] = (bool)p["enabled"];
                return request.Data(new JsonObject());
            case "testWLANStationSettings":
                // 5001: the name given is not the device's one WLAN interface.
                if ((string)p["deviceName"] != "wlan0") return request.Error(5001, "The given device is not the WLAN interface");
                return request.Data(new JsonObject { ["code"] = 2, ["message"] = "Timeout connecting to the access point" });
            case "setResolverConfiguration":
                if (p["useDhcpResolverInfo"] is JsonValue useDhcpResolver) network.UseDhcpResolverInfo = (bool)useDhcpResolver;
                if (p["staticNameServers"] is JsonArray servers) network.StaticNameServers = (JsonArray)servers.DeepClone();
                if (p["staticSearchDomains"] is JsonArray domains) network.StaticSearchDomains = (JsonArray)domains.DeepClone();
                if (p["staticDomainName"] is JsonValue domain) network.StaticDomainName = (string)domain;
                return request.Data(new JsonObject());
            case "setGlobalProxyConfiguration":
                network.HttpProxy = (string)p["httpProxy"] ?? network.HttpProxy;
                network.HttpsProxy = (string)p["httpsProxy"] ?? network.HttpsProxy;
                network.NoProxy = (string)p["noProxy"] ?? network.NoProxy;
                return request.Data(new JsonObject());
            default:
                return request.Error(4000, "Method does not exist");
        }
    }

    private static JsonObject Eth0(State network, ParameterStore parameters)
    {
        bool dhcp = parameters.Get("root.Network.BootProto") == "dhcp";
        // The first address is the parameter's; in static mode the other static addresses follow it.
        var addresses = new JsonArray(Address(parameters.Get("root.Network.eth0.IPAddress"), PrefixLength(parameters.Get("root.Network.eth0.SubnetMask")), dhcp ? "dhcp" : "static"));
        foreach (var extra in dhcp ? Enumerable.Empty<JsonNode>() : network.StaticAddresses.Skip(1))
        {
            addresses.Add(Address((string)extra["address"], (int)extra["prefixLength"], "static"));
        }

        string router = parameters.Get("root.Network.DefaultRouter");
        return Interface("eth0", "wired", parameters, network, new JsonObject
        {
            ["enabled"] = true, ["configurationMode"] = dhcp ? "dhcp" : "static", ["addresses"] = addresses, ["maxSupportedStaticAddressConfigurations"] = 4,
            ["staticAddressConfigurations"] = network.StaticAddresses.DeepClone(), ["defaultRouter"] = router, ["staticDefaultRouter"] = router,
        });
    }

    private static JsonObject Wlan0(State network, ParameterStore parameters) =>
        Interface("wlan0", "wlan", parameters, network, new JsonObject { ["enabled"] = false, ["configurationMode"] = "dhcp", ["addresses"] = new JsonArray() });

    /// <summary>One interface of getNetworkInfo; its MAC address comes from the serial number (wlan0's is locally administered).</summary>
    private static JsonObject Interface(string name, string type, ParameterStore parameters, State network, JsonObject ipv4)
    {
        string serial = parameters.Get("root.Properties.System.SerialNumber").PadRight(12, '0');
        string hex = name == "eth0" ? serial : "02" + serial.Substring(2);
        string mac = string.Join("-", Enumerable.Range(0, 6).Select(i => hex.Substring(i * 2, 2)));
        var device = new JsonObject
        {
            ["name"] = name, ["type"] = type, ["macAddress"] = mac, ["IPv4"] = ipv4,
            ["IPv6"] = new JsonObject { ["enabled"] = network.IPv6Enabled[name], ["configurationMode"] = "dhcp", ["addresses"] = new JsonArray() },
        };
        if (type == "wired") device["wired"] = new JsonObject { ["linkMode"] = "auto" };
        return device;
    }

    private static JsonObject Address(string address, int prefixLength, string origin) =>
        new() { ["address"] = address, ["prefixLength"] = prefixLength, ["origin"] = origin, ["scope"] = "global" };

    private static string Mask(int prefixLength)
    {
        var bytes = new byte[4];
        BinaryPrimitives.WriteUInt32BigEndian(bytes, prefixLength <= 0 ? 0 : uint.MaxValue << (32 - Math.Min(prefixLength, 32)));
        return new IPAddress(bytes).ToString();
    }

    private static int PrefixLength(string mask) =>
        IPAddress.TryParse(mask, out var address) ? BitOperations.PopCount(BinaryPrimitives.ReadUInt32BigEndian(address.GetAddressBytes())) : 32;
}
