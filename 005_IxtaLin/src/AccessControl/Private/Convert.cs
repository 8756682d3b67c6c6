/*
 * Translates the generated door-control, access-control and connection service responses into the
 * library's own response and model types, and turns the library's door-access request into the
 * service request. Each public To overload converts a whole response by projecting its elements
 * through a matching private To overload. Access points also go through GetDirection and
 * ToDirectionEnum, which turn their "Direction" attribute into an AccessControlPointDirection. The
 * class holds no state, and numbered generated twins such as Door1 or GetDoorListResponse1 get
 * their own overloads with identical bodies.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

using Door = IxtaLin.AccessControl.Services.DoorControlService.Door;
using Door1 = IxtaLin.AccessControl.Services.DoorControlService.Door1;
using AccessPoint = IxtaLin.AccessControl.Services.AccessControlService.AccessPoint;
using AccessPoint1 = IxtaLin.AccessControl.Services.AccessControlService.AccessPoint1;
using Peer = IxtaLin.AccessControl.Services.ConnectionService.Peer;
using DoorConfiguration = IxtaLin.AccessControl.Services.DoorControlService.DoorConfiguration;
using GetDoorConfigurationListResponse = IxtaLin.AccessControl.Services.DoorControlService.GetDoorConfigurationListResponse;
using GetDoorListResponse = IxtaLin.AccessControl.Services.DoorControlService.GetDoorListResponse;
using GetDoorListResponse1 = IxtaLin.AccessControl.Services.DoorControlService.GetDoorListResponse1;
using GetDoorResponse = IxtaLin.AccessControl.Services.DoorControlService.GetDoorResponse;
using GetDoorResponse1 = IxtaLin.AccessControl.Services.DoorControlService.GetDoorResponse1;
using GetAccessPointListResponse = IxtaLin.AccessControl.Services.AccessControlService.GetAccessPointListResponse;
using GetAccessPointListResponse1 = IxtaLin.AccessControl.Services.AccessControlService.GetAccessPointListResponse1;
using GetPeerListResponse = IxtaLin.AccessControl.Services.ConnectionService.GetPeerListResponse;

namespace IxtaLin.AccessControl.Private
{
    internal class Convert
    {
        public static Services.DoorControlService.AccessDoorRequest To(AccessDoorRequest accessDoorRequest)
        {
            // Only the token comes from the caller's request. The other arguments are fixed at
            // false, three nulls and a new, empty AccessDoorExtension, so every call sends the
            // same values for them.
            return new Services.DoorControlService.AccessDoorRequest(accessDoorRequest.Token, false, null, null, null, new Services.DoorControlService.AccessDoorExtension());
        }

        public static GetDoorsResponse To(GetDoorListResponse getDoorListResponse)
        {
            // Select is deferred, so the per-door To runs only when the resulting sequence is
            // enumerated. A null Door collection makes Select throw ArgumentNullException right
            // here.
            return new GetDoorsResponse(getDoorListResponse.Door.Select(To));
        }

        /// <summary>
        /// This overload does the same mapping for the numbered generated type, and overload
        /// resolution picks it by the argument's static type.
        /// </summary>
        public static GetDoorsResponse To(GetDoorListResponse1 getDoorListResponse)
        {
            return new GetDoorsResponse(getDoorListResponse.Door.Select(To));
        }

        public static GetDoorsResponse To(GetDoorResponse getDoorsResponse)
        {
            return new GetDoorsResponse(getDoorsResponse.Door.Select(To));
        }

        public static GetDoorsResponse To(GetDoorResponse1 getDoorsResponse)
        {
            return new GetDoorsResponse(getDoorsResponse.Door.Select(To));
        }

        public static GetAccessPointsResponse To(GetAccessPointListResponse response)
        {
            // Access points are converted lazily, so an unknown direction makes ToDirectionEnum
            // throw when the sequence is enumerated, which need not happen inside this call.
            return new GetAccessPointsResponse(response.AccessPoint.Select(To));
        }

        public static GetAccessPointsResponse To(GetAccessPointListResponse1 response)
        {
            return new GetAccessPointsResponse(response.AccessPoint.Select(To));
        }

        public static GetDoorConfigurationsResponse To(GetDoorConfigurationListResponse getDoorConfigurationListResponse)
        {
            return new GetDoorConfigurationsResponse(getDoorConfigurationListResponse.DoorConfiguration.Select(To));
        }

        public static GetPeersResponse To(GetPeerListResponse getPeerListResponse)
        {
            // Self is converted immediately, while the peer list stays a deferred projection.
            AccessControlPeer self = To(getPeerListResponse.Self);
            IEnumerable<AccessControlPeer> peers = getPeerListResponse.Peer.Select(To);
            return new GetPeersResponse(self, peers);
        }

        /// <summary>
        /// Maps the raw text by exact, case-sensitive match: null or "" gives Undefined, "in" gives
        /// In and "out" gives Out. Anything else, for example "In" or "both", throws the exception
        /// that Asserter.FailException builds, with the value in its message.
        /// </summary>
        public static AccessControlPointDirection ToDirectionEnum(string direction)
        {
            if (string.IsNullOrEmpty(direction))
            {
                return AccessControlPointDirection.Undefined;
            }

            switch (direction)
            {
                case AccessControlPointDirectionValues.In:
                    return AccessControlPointDirection.In;
                
                case AccessControlPointDirectionValues.Out:
                    return AccessControlPointDirection.Out;
                
                default:
                    throw Asserter.FailException("Unknown access point direction: {0}", direction);
            }
        }

        private static AccessControlPeer To(Peer peer) => new AccessControlPeer(peer.DeviceUUID);

        /// <summary>
        /// Only the token and DeviceUUID of the generated configuration are carried over.
        /// </summary>
        private static AccessControlDoorConfiguration To(DoorConfiguration doorConfiguration) => new AccessControlDoorConfiguration(doorConfiguration.token, doorConfiguration.DeviceUUID);

        private static AccessControlDoor To(Door door) => new AccessControlDoor(door.Name, door.token);

        private static AccessControlDoor To(Door1 door) => new AccessControlDoor(door.Name, door.token);

        private static AccessControlPoint To(AccessPoint accessPoint)
        {
            // Name, token, DoorDeviceUUID and Entity are copied across as they are, and only the
            // direction is derived from the attribute list.
            return new AccessControlPoint(accessPoint.Name, accessPoint.token, accessPoint.DoorDeviceUUID, accessPoint.Entity, GetDirection(accessPoint));
        }

        private static AccessControlPoint To(AccessPoint1 accessPoint)
        {
            return new AccessControlPoint(accessPoint.Name, accessPoint.token, accessPoint.DoorDeviceUUID, accessPoint.Entity, GetDirection(accessPoint));
        }

        private static AccessControlPointDirection GetDirection(AccessPoint accessPoint)
        {
            // Takes the first attribute whose name equals "Direction" under ordinal comparison, so
            // later duplicates are ignored and "direction" does not match.
            var dir = accessPoint.Attribute.FirstOrDefault(attribute => attribute.Name.Equals("Direction", System.StringComparison.Ordinal));
            // A missing attribute becomes the empty string, which ToDirectionEnum turns into
            // Undefined instead of failing.
            return ToDirectionEnum(dir != null ? dir.Value : string.Empty);
        }

        private static AccessControlPointDirection GetDirection(AccessPoint1 accessPoint)
        {
            var dir = accessPoint.Attribute.FirstOrDefault(attribute => attribute.Name.Equals("Direction", System.StringComparison.Ordinal));
            return ToDirectionEnum(dir != null ? dir.Value : string.Empty);
        }
    }
}
