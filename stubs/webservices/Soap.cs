// STAND-IN (see Program.cs): the SOAP 1.1 site and dynamic DNS services. Requests are read by element name; replies
// are written as the clients' data contracts expect them (members in alphabetical order, one namespace per service).
using System.Xml.Linq;

namespace Telvonex.Stubs.WebServices;

public record SoapCamera(string SerialNumber, string Name, int VideoSource, string ManualAddress, int ManualPort);

public record SoapSite(string Id, int Version, string Name, List<SoapCamera> Cameras);

public static class Soap
{
    private static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
    private static readonly XNamespace SiteNs = "http://www.telvonex.com/web/ws/InternetAccess/Site";
    private static readonly XNamespace DnsNs = "http://www.telvonex.com/web/ws/InternetAccess/DynamicDns";

    public static async Task<XElement> ReadAsync(HttpRequest request)
    {
        var document = await XDocument.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
        return document.Root?.Element(Envelope + "Body")?.Elements().FirstOrDefault();
    }

    public static IResult Answer(XElement operation, State state)
    {
        if (operation == null) return Fault("Client", "No operation in the SOAP body");
        lock (state)
        {
            switch (operation.Name.LocalName)
            {
                case "AddSite":
                {
                    var name = Value(operation, "siteName");
                    if (state.SoapSites.Values.Any(s => s.Name == name)) return Fault("Client", "A site named " + name + " exists");
                    var site = new SoapSite((++state.LastSoapSiteId).ToString(), 1, name, Cameras(operation.Element(SiteNs + "cameras")));
                    state.SoapSites[site.Id] = site;
                    return Reply(SiteNs, "AddSite", new XElement(SiteNs + "AddSiteResult", Member("Id", site.Id), Member("Version", site.Version)));
                }
                case "ReplaceSite":
                {
                    var posted = operation.Element(SiteNs + "site");
                    var id = Value(posted, "Id");
                    if (!state.SoapSites.TryGetValue(id, out var old)) return Fault("Client", "No site " + id);
                    if (old.Version != int.Parse(Value(posted, "Version"))) return Fault("Client", "Site " + id + " has a newer version");
                    var site = new SoapSite(id, old.Version + 1, Value(posted, "Name"), Cameras(posted.Element(SiteNs + "Cameras")));
                    state.SoapSites[id] = site;
                    return Reply(SiteNs, "ReplaceSite", new XElement(SiteNs + "ReplaceSiteResult", site.Version));
                }
                case "RemoveSite":
                {
                    var id = Value(operation, "siteId");
                    if (!state.SoapSites.Remove(id)) return Fault("Client", "No site " + id);
                    return Reply(SiteNs, "RemoveSite");
                }
                case "GetSite":
                {
                    var id = Value(operation, "siteId");
                    if (!state.SoapSites.TryGetValue(id, out var site)) return Fault("Client", "No site " + id);
                    return Reply(SiteNs, "GetSite", new XElement(SiteNs + "GetSiteResult",
                        new XElement(SiteNs + "Cameras", site.Cameras.Select(c => new XElement(SiteNs + "InternetCamera",
                            Member("ExternalAddress", null), Member("ExternalPort", 0), Member("HostName", state.DnsHosts.GetValueOrDefault(c.SerialNumber)),
                            Member("LocalAddress", null), Member("LocalPort", 0), Member("ManualAddress", c.ManualAddress), Member("ManualPort", c.ManualPort),
                            Member("Name", c.Name), Member("SerialNumber", c.SerialNumber), Member("VideoSource", c.VideoSource)))),
                        Member("Id", site.Id), Member("Name", site.Name), Member("Version", site.Version)));
                }
                case "ListSites":
                    return Reply(SiteNs, "ListSites", new XElement(SiteNs + "ListSitesResult", state.SoapSites.Values.Select(s =>
                        new XElement(SiteNs + "SiteInfo", Member("Id", s.Id), Member("Name", s.Name), Member("Version", s.Version)))));
                case "Register":
                    return Reply(DnsNs, "Register", new XElement(DnsNs + "RegisterResult",
                        operation.Descendants(DnsNs + "DnsDevice").Select(d =>
                        {
                            var serial = Value(d, "SerialNumber", DnsNs);
                            var host = Value(d, "HostName", DnsNs);
                            var taken = state.DnsHosts.Any(h => h.Value == host && h.Key != serial);
                            if (!taken) state.DnsHosts[serial] = host;
                            return new XElement(DnsNs + "DnsRegisterResult",
                                new XElement(DnsNs + "ErrorCode", taken ? 1 : 0), new XElement(DnsNs + "SerialNumber", serial));
                        })));
                case "Resolve":
                    return Reply(DnsNs, "Resolve", new XElement(DnsNs + "ResolveResult",
                        operation.Descendants().Where(e => e.Name.LocalName == "string").Select(e =>
                        {
                            var known = state.DnsHosts.TryGetValue(e.Value, out var host);
                            return new XElement(DnsNs + "DnsResolveResult", new XElement(DnsNs + "ErrorCode", known ? 0 : 2),
                                new XElement(DnsNs + "HostName", host), new XElement(DnsNs + "SerialNumber", e.Value));
                        })));
                default:
                    return Fault("Client", "Unknown operation " + operation.Name.LocalName);
            }
        }
    }

    private static List<SoapCamera> Cameras(XElement cameras) =>
        cameras?.Elements().Select(c => new SoapCamera(Value(c, "SerialNumber"), Value(c, "Name"), int.Parse(Value(c, "VideoSource") ?? "0"),
            Value(c, "ManualAddress"), int.Parse(Value(c, "ManualPort") ?? "0"))).ToList() ?? new List<SoapCamera>();

    private static string Value(XElement parent, string name, XNamespace ns = null) =>
        parent?.Elements().FirstOrDefault(e => e.Name.LocalName == name && (ns == null || e.Name.Namespace == ns || e.Name.Namespace == SiteNs))?.Value;

    private static XElement Member(string name, object value) =>
        value == null ? new XElement(SiteNs + name, new XAttribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil", true))
                      : new XElement(SiteNs + name, value);

    private static IResult Reply(XNamespace ns, string operation, params object[] content) =>
        Xml(new XElement(Envelope + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Envelope.NamespaceName), new XElement(Envelope + "Body", new XElement(ns + (operation + "Response"), content))), 200);

    private static IResult Fault(string code, string reason) =>
        Xml(new XElement(Envelope + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Envelope.NamespaceName), new XElement(Envelope + "Body", new XElement(Envelope + "Fault",
            new XElement("faultcode", "s:" + code), new XElement("faultstring", reason)))), 500);

    private static IResult Xml(XElement envelope, int status) =>
        Results.Text(new XDocument(envelope).ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8", statusCode: status);
}
