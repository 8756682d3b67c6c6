// Camera stand-in: the state of the action and event SOAP services (action configurations, action
// rules, scheduled events, virtual inputs) and of the device service's certificates, in memory.
using System.Xml.Linq;

namespace Telvonex.Stubs.Camera;

public sealed partial class SoapDeviceState
{
    public sealed class ScheduledEvent
    {
        public string Name;
        public string Dialect;
        public string Calendar;
    }

    public sealed class DeviceCertificate
    {
        public byte[] Der;
        public bool Enabled;
    }

    public List<string> ActionTemplates = new()
    {
        "com.telvonex.action.fixed.io.toggle",
        "com.telvonex.action.unlimited.io.toggle",
        "com.telvonex.action.fixed.recording.storage",
        "com.telvonex.action.unlimited.recording.storage",
        "com.telvonex.action.notification.http",
    };

    /// <summary>Action configurations by id: the NewActionConfiguration element as sent.</summary>
    public Dictionary<string, XElement> ActionConfigurations = new();

    /// <summary>Action rules by id: the NewActionRule element as sent.</summary>
    public Dictionary<string, XElement> ActionRules = new();

    public Dictionary<string, ScheduledEvent> ScheduledEvents = new();

    /// <summary>Virtual inputs 1..32, active or not.</summary>
    public bool[] VirtualInputs = new bool[33];

    public int NextId = 1;

    public Dictionary<string, DeviceCertificate> Certificates = new();

    public Dictionary<string, byte[]> CaCertificates = new();

    /// <summary>802.1X configurations by token: identity, EAP method, CA certificate ids, client certificate id.</summary>
    public Dictionary<string, (string Identity, int EapMethod, List<string> CaIds, string ClientCertificateId)> Dot1X = new();
}
