namespace IxtaLin.AccessControl.Private.ConnectionService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPeerListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/connection", IsWrapped=true)]
    internal class GetPeerListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/connection", Order=0)]
        public Peer Self;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/connection", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Peer")]
        public Peer[] Peer;
        
        public GetPeerListResponse() {
        }
        
        public GetPeerListResponse(Peer Self, Peer[] Peer) {
            this.Self = Self;
            this.Peer = Peer;
        }
    }
}
