// Camera stand-in: the access control SOAP services: access points, doors
// (list, configurations, access, lock, unlock) and the peer list, answered from SoapDeviceState.
using System.Linq;
using System.Xml.Linq;

namespace Telvonex.Stubs.Camera;

public static class SoapAccessControl
{
    private static readonly XNamespace Pacs = "http://www.telvonex.com/branenor/ws/pacs";
    private static readonly XNamespace OnvifAccessControl = "http://www.onvif.org/ver10/accesscontrol/wsdl";
    private static readonly XNamespace OnvifPacs = "http://www.onvif.org/ver10/pacs";
    private static readonly XNamespace DoorControl = "http://www.telvonex.com/branenor/ws/DoorControl";
    private static readonly XNamespace OnvifDoorControl = "http://www.onvif.org/ver10/doorcontrol/wsdl";
    private static readonly XNamespace Connection = "http://www.telvonex.com/branenor/ws/connection";

    public static void Register()
    {
        SoapServices.Register(Pacs, "GetAccessPointList", (request, state) => AccessPoints(Pacs, Pacs, Vendor(state)));
        // This stub ignores the request. It does not read Limit or StartReference and returns no
        // NextStartReference, so every access point comes back in one reply, whereas the ONVIF
        // access control service may page this list.
        SoapServices.Register(OnvifAccessControl, "GetAccessPointList", (request, state) => AccessPoints(OnvifAccessControl, OnvifAccessControl, state));
        SoapServices.Register(DoorControl, "GetDoor", (request, state) => Doors(DoorControl, "GetDoorResponse", request, Vendor(state)));
        SoapServices.Register(OnvifDoorControl, "GetDoor", (request, state) => Doors(OnvifDoorControl, "GetDoorResponse", request, state));
        SoapServices.Register(DoorControl, "GetDoorConfigurationList", (request, state) =>
            new XElement(DoorControl + "GetDoorConfigurationListResponse",
                state.Doors.Take(Limit(request)).Select(d => new XElement(DoorControl + "DoorConfiguration",
                    new XAttribute("token", d.Key), new XElement(DoorControl + "DeviceUUID", d.Value.DeviceUUID)))));
        SoapServices.Register(OnvifDoorControl, "AccessDoor", (request, state) =>
        {
            Door(request, state).AccessCount++;
            return new XElement(OnvifDoorControl + "AccessDoorResponse");
        });
        SoapServices.Register(OnvifDoorControl, "LockDoor", (request, state) => SetDoorState(request, state, "Locked", "LockDoorResponse"));
        SoapServices.Register(OnvifDoorControl, "UnlockDoor", (request, state) => SetDoorState(request, state, "Unlocked", "UnlockDoorResponse"));
        SoapServices.Register(Connection, "GetPeerList", (request, state) =>
            new XElement(Connection + "GetPeerListResponse",
                Peer("Self", state.DeviceUUID, "InPeerNetwork", "Connected"),
                state.PeerUUIDs.Select(uuid => Peer("Peer", uuid, "InPeerNetwork", "Connected"))));
    }

    private static SoapDeviceState Vendor(SoapDeviceState state)
        => state.VendorPorts ? state : throw new SoapFault("Action not supported");

    private static int Limit(XElement request)
        => int.TryParse(request.Value("Limit"), out var limit) && limit > 0 ? limit : int.MaxValue;

    private static XElement AccessPoints(XNamespace wrapper, XNamespace type, SoapDeviceState state)
        => new XElement(wrapper + "GetAccessPointListResponse",
            state.AccessPoints.Select(a => new XElement(wrapper + "AccessPoint",
                new XAttribute("token", a.Key),
                new XElement(type + "Name", a.Value.Name),
                new XElement(type + "Entity", a.Value.Entity),
                new XElement(type + "DoorDeviceUUID", a.Value.DoorDeviceUUID),
                new XElement(type + "Attribute", new XAttribute("Name", "Direction"), new XAttribute("Value", a.Value.Direction)))));

    private static XElement Doors(XNamespace ns, string response, XElement request, SoapDeviceState state)
    {
        var tokens = request.Values("Token").ToList();
        foreach (var token in tokens.Where(t => !state.Doors.ContainsKey(t)))
        {
            throw new SoapFault("Not found: door " + token);
        }

        return new XElement(ns + response,
            state.Doors.Where(d => tokens.Count == 0 || tokens.Contains(d.Key))
                 .Select(d => new XElement(ns + "Door", new XAttribute("token", d.Key), new XElement(ns + "Name", d.Value.Name))));
    }

    private static SoapDeviceState.Door Door(XElement request, SoapDeviceState state)
    {
        var token = request.Value("Token");
        return token != null && state.Doors.TryGetValue(token, out var door) ? door : throw new SoapFault("Not found: door " + token);
    }

    private static XElement SetDoorState(XElement request, SoapDeviceState state, string doorState, string response)
    {
        Door(request, state).State = doorState;
        return new XElement(OnvifDoorControl + response);
    }

    private static XElement Peer(string element, string uuid, string trust, string connection)
        => new XElement(Connection + element,
            new XElement(Connection + "ID", uuid),
            new XElement(Connection + "DeviceUUID", uuid),
            new XElement(Connection + "TrustState", trust),
            new XElement(Connection + "ConnectionState", connection));
}
