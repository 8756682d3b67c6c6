// Camera stand-in: telvonex-cgi/network_settings.cgi (JSON: getNetworkInfo, setHostnameConfiguration,
// setIPv4AddressConfiguration (eth0 only), setResolverConfiguration, setGlobalProxyConfiguration). The host name is the parameter
// Network.HostName; a static host name with white space is refused with 4004 and sub-code 100.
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
                    ["devices"] = new JsonArray(),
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
                // The stand-in has one wired interface, eth0; another name gives 5000 (no such device).
                if ((string)p["deviceName"] != "eth0") return request.Error(5000, "No device found for the given device name");
                if ((string)p["configurationMode"] == "dhcp") parameters.Set("root.Network.BootProto", "dhcp");
                if ((string)p["configurationMode"] == "static" && p["staticAddressConfigurations"] is JsonArray { Count: > 0 } addresses)
                {
                    parameters.Set("root.Network.BootProto", "none");
                    parameters.Set("root.Network.eth0.IPAddress", (string)addresses[0]["address"]);
                }

                return request.Data(new JsonObject());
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
}
