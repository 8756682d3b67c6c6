#pragma warning disable 1591

namespace IxtaLin.AccessControl.Private.ConnectionService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class ConnectionPortClient : System.ServiceModel.ClientBase<ConnectionPort>, ConnectionPort {
        public ConnectionPortClient() {
        }
        
        public ConnectionPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ConnectionPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ConnectionPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ConnectionPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPeerListResponse ConnectionPort.GetPeerList(GetPeerListRequest request) {
            return base.Channel.GetPeerList(request);
        }
        
        public Peer GetPeerList(out Peer[] Peer) {
            GetPeerListRequest inValue = new GetPeerListRequest();
            GetPeerListResponse retVal = ((ConnectionPort)(this)).GetPeerList(inValue);
            Peer = retVal.Peer;
            return retVal.Self;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddPeersResponse ConnectionPort.AddPeers(AddPeersRequest request) {
            return base.Channel.AddPeers(request);
        }
        
        public void AddPeers(PeerInfo[] Peer) {
            AddPeersRequest inValue = new AddPeersRequest();
            inValue.Peer = Peer;
            ((ConnectionPort)(this)).AddPeers(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemovePeersResponse ConnectionPort.RemovePeers(RemovePeersRequest request) {
            return base.Channel.RemovePeers(request);
        }
        
        public void RemovePeers(PeerInfo[] Peer) {
            RemovePeersRequest inValue = new RemovePeersRequest();
            inValue.Peer = Peer;
            ((ConnectionPort)(this)).RemovePeers(inValue);
        }
        
        public void SetStandAloneMode(bool StandAlone) {
            base.Channel.SetStandAloneMode(StandAlone);
        }
        
        public bool GetStandAloneMode() {
            return base.Channel.GetStandAloneMode();
        }
        
        public void LeaveNetwork() {
            base.Channel.LeaveNetwork();
        }
    }
}
#pragma warning restore 1591
