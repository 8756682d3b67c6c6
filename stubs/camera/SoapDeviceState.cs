// Camera stand-in: the state of the SOAP services: doors, access points, peers,
// certificate sets, the web server's TLS configuration and the device clock, all in memory.
using System;
using System.Collections.Generic;

namespace Telvonex.Stubs.Camera;

public sealed partial class SoapDeviceState
{
    public sealed class Door
    {
        public string Name;
        public string State = "Locked";
        public string DeviceUUID;
        public int AccessCount;
    }

    public sealed class AccessPoint
    {
        public string Name;
        public string Entity;
        public string DoorDeviceUUID;
        public string Direction;
    }

    public sealed class CertSet
    {
        public List<string> Certificates = new();
        public List<string> CaCertificates = new();
        public List<string> TrustedCertificates = new();
    }

    public sealed class TlsConfiguration
    {
        public bool Tls;
        public string Admin = "HttpAndHttps";
        public string Operator = "HttpAndHttps";
        public string Viewer = "HttpAndHttps";
        public List<string> Ciphers = new() { "ECDHE-RSA-AES128-GCM-SHA256" };
        public CertSet CertificateSet = new();
    }

    public string DeviceUUID = "5a7d2c1e-0000-4000-8000-00408c000001";

    public Dictionary<string, Door> Doors = new()
    {
        ["Door1"] = new Door { Name = "Front door", DeviceUUID = "5a7d2c1e-0000-4000-8000-00408c000001" },
        ["Door2"] = new Door { Name = "Back door", DeviceUUID = "5a7d2c1e-0000-4000-8000-00408c000002" },
    };

    public Dictionary<string, AccessPoint> AccessPoints = new()
    {
        ["AccessPoint1"] = new AccessPoint { Name = "Front door in", Entity = "Door1", DoorDeviceUUID = "5a7d2c1e-0000-4000-8000-00408c000001", Direction = "in" },
        ["AccessPoint2"] = new AccessPoint { Name = "Front door out", Entity = "Door1", DoorDeviceUUID = "5a7d2c1e-0000-4000-8000-00408c000001", Direction = "out" },
    };

    public List<string> PeerUUIDs = new() { "5a7d2c1e-0000-4000-8000-00408c000002" };

    public Dictionary<string, CertSet> CertSets = new()
    {
        ["WebServer"] = new CertSet { Certificates = { "default" }, CaCertificates = { "ca1" } },
        ["Dot1x"] = new CertSet(),
    };

    public Dictionary<string, TlsConfiguration> TlsConfigurations = new() { ["WebServer"] = new TlsConfiguration() };

    /// <summary>The device clock, the one that time.cgi and date.cgi set (set by SoapServices.Map).</summary>
    public AdminState Clock;

    /// <summary>False: the vendor (pacs, DoorControl) ports answer with a fault, as on a device without them.</summary>
    public bool VendorPorts = true;
}
