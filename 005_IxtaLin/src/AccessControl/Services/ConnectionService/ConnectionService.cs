using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ComponentModel;

namespace IxtaLin.AccessControl.Services.ConnectionService
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/connection")]
    public class Peer
    {
        private string idField;

        private string expectedAddressField;

        private string lastKnownAddressField;

        private string deviceUUIDField;

        private PeerTrustState trustStateField;

        private PeerConnectionState connectionStateField;

        [XmlElement(Order = 0)]
        public string ID
        {
            get => idField;

            set { idField = value; }
        }

        [XmlElement(Order = 1)]
        public string ExpectedAddress
        {
            get => expectedAddressField;

            set { expectedAddressField = value; }
        }

        [XmlElement(Order = 2)]
        public string LastKnownAddress
        {
            get => lastKnownAddressField;

            set { lastKnownAddressField = value; }
        }

        [XmlElement(Order = 3)]
        public string DeviceUUID
        {
            get => deviceUUIDField;

            set { deviceUUIDField = value; }
        }

        [XmlElement(Order = 4)]
        public PeerTrustState TrustState
        {
            get => trustStateField;

            set { trustStateField = value; }
        }

        [XmlElement(Order = 5)]
        public PeerConnectionState ConnectionState
        {
            get => connectionStateField;

            set { connectionStateField = value; }
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/connection")]
    public class PeerInfo
    {
        private string idField;

        private string expectedAddressField;

        [XmlElement(Order = 0)]
        public string ID
        {
            get => idField;

            set { idField = value; }
        }

        [XmlElement(Order = 1)]
        public string ExpectedAddress
        {
            get => expectedAddressField;

            set { expectedAddressField = value; }
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "GetPeerList", WrapperNamespace="http://www.telvonex.com/branenor/ws/connection", IsWrapped=true)]
    internal class GetPeerListRequest
    {
        public GetPeerListRequest()
        {
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetPeerListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/connection", IsWrapped=true)]
    internal class GetPeerListResponse
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/connection", Order = 0)]
        public Peer Self;

        [XmlElement("Peer")]
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/connection", Order = 1)]
        public Peer[] Peer;

        public GetPeerListResponse()
        {
        }

        public GetPeerListResponse(Peer Self, Peer[] Peer)
        {
            this.Self = Self;
            this.Peer = Peer;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "AddPeers", WrapperNamespace = "http://www.telvonex.com/branenor/ws/connection", IsWrapped = true)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal class AddPeersRequest
    {
        [XmlElement("Peer")]
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/connection", Order = 0)]
        public PeerInfo[] Peer;

        public AddPeersRequest()
        {
        }

        public AddPeersRequest(PeerInfo[] Peer)
        {
            this.Peer = Peer;
        }
    }
}
