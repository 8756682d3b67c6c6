// Camera stand-in: the certificate, web server and ONVIF device SOAP services:
// certificate sets listed, read and written, the web server's TLS configuration read and written,
// and the device clock (the one time.cgi sets, local in its zone, NTP or manual as ntp.cgi sets),
// answered from SoapDeviceState.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Telvonex.Stubs.Camera;

public static class SoapDeviceServices
{
    private static readonly XNamespace Certificates = "http://www.telvonex.com/branenor/ws/certificates";
    private static readonly XNamespace Cert = "http://www.telvonex.com/branenor/ws/cert";
    private static readonly XNamespace WebServer = "http://www.telvonex.com/branenor/ws/webserver";
    private static readonly XNamespace Device = "http://www.onvif.org/ver10/device/wsdl";
    private static readonly XNamespace Schema = "http://www.onvif.org/ver10/schema";

    public static void Register()
    {
        SoapServices.Register(Certificates, "ListCertSets", (request, state) =>
            new XElement(Certificates + "ListCertSetsResponse",
                new XElement(Certificates + "CertSetNameList", state.CertSets.Keys.Select(name => new XElement(Cert + "CertSetNames", name)))));
        SoapServices.Register(Certificates, "GetCertSet", (request, state) =>
            new XElement(Certificates + "GetCertSetResponse", CertSetElement(Certificates + "CertSet", CertSet(request.Value("CertSetName"), state))));
        SoapServices.Register(Certificates, "SetCertSet", (request, state) =>
        {
            var name = request.Value("CertSetName");
            CertSet(name, state);
            state.CertSets[name] = ReadCertSet(request.Child("CertSet"));
            return new XElement(Certificates + "SetCertSetResponse");
        });
        SoapServices.Register(WebServer, "GetWebServerTlsConfiguration", (request, state) =>
        {
            var name = request.Value("Name");
            var configuration = name != null && state.TlsConfigurations.TryGetValue(name, out var found) ? found : throw new SoapFault("Not found: configuration " + name);
            return new XElement(WebServer + "GetWebServerTlsConfigurationResponse",
                new XElement(WebServer + "Configuration",
                    new XAttribute("name", name),
                    new XElement(WebServer + "Tls", configuration.Tls ? "true" : "false"),
                    new XElement(WebServer + "ConnectionPolicies",
                        new XElement(WebServer + "Admin", configuration.Admin),
                        new XElement(WebServer + "Operator", configuration.Operator),
                        new XElement(WebServer + "Viewer", configuration.Viewer)),
                    new XElement(WebServer + "Ciphers", configuration.Ciphers.Select(c => new XElement(Cert + "Cipher", c))),
                    CertSetElement(WebServer + "CertificateSet", configuration.CertificateSet)));
        });
        SoapServices.Register(WebServer, "SetWebServerTlsConfiguration", (request, state) =>
        {
            var element = request.Child("Configuration") ?? throw new SoapFault("No configuration");
            var certSet = ReadCertSet(element.Child("CertificateSet"));
            var known = state.CertSets.Values.SelectMany(s => s.Certificates).ToHashSet();
            var unknown = certSet.Certificates.FirstOrDefault(id => !known.Contains(id));
            if (unknown != null)
            {
                throw new SoapFault("Unknown certificate id " + unknown);
            }

            var policies = element.Child("ConnectionPolicies");
            state.TlsConfigurations[element.Attribute("name")?.Value ?? "WebServer"] = new SoapDeviceState.TlsConfiguration
            {
                Tls = element.Value("Tls") == "true",
                Admin = policies?.Value("Admin") ?? "Http",
                Operator = policies?.Value("Operator") ?? "Http",
                Viewer = policies?.Value("Viewer") ?? "Http",
                Ciphers = element.Child("Ciphers")?.Values("Cipher").ToList() ?? new(),
                CertificateSet = certSet,
            };
            return new XElement(WebServer + "SetWebServerTlsConfigurationResponse");
        });
        SoapServices.Register(Device, "GetSystemDateAndTime", (request, state) =>
        {
            var utc = state.Clock.UtcNow;
            var local = state.Clock.Local(utc);
            return new XElement(Device + "GetSystemDateAndTimeResponse",
                new XElement(Device + "SystemDateAndTime",
                    new XElement(Schema + "DateTimeType", state.Clock.NtpEnabled ? "NTP" : "Manual"),
                    new XElement(Schema + "DaylightSavings", state.Clock.Zone.IsDaylightSavingTime(local) ? "true" : "false"),
                    DateTimeElement("UTCDateTime", utc),
                    DateTimeElement("LocalDateTime", local.DateTime)));
        });
    }

    private static SoapDeviceState.CertSet CertSet(string name, SoapDeviceState state)
        => name != null && state.CertSets.TryGetValue(name, out var set) ? set : throw new SoapFault("Not found: certificate set " + name);

    private static XElement CertSetElement(XName name, SoapDeviceState.CertSet set)
        => new XElement(name,
            new XElement(Cert + "Certificates", set.Certificates.Select(id => new XElement(Cert + "Id", id))),
            new XElement(Cert + "CACertificates", set.CaCertificates.Select(id => new XElement(Cert + "Id", id))),
            new XElement(Cert + "TrustedCertificates", set.TrustedCertificates.Select(id => new XElement(Cert + "Id", id))));

    private static SoapDeviceState.CertSet ReadCertSet(XElement element)
        => new SoapDeviceState.CertSet
        {
            Certificates = element?.Child("Certificates")?.Values("Id").ToList() ?? new(),
            CaCertificates = element?.Child("CACertificates")?.Values("Id").ToList() ?? new(),
            TrustedCertificates = element?.Child("TrustedCertificates")?.Values("Id").ToList() ?? new(),
        };

    private static XElement DateTimeElement(string name, DateTime time)
        => new XElement(Schema + name,
            new XElement(Schema + "Time", new XElement(Schema + "Hour", time.Hour), new XElement(Schema + "Minute", time.Minute), new XElement(Schema + "Second", time.Second)),
            new XElement(Schema + "Date", new XElement(Schema + "Year", time.Year), new XElement(Schema + "Month", time.Month), new XElement(Schema + "Day", time.Day)));
}
