namespace IxtaLin.ActionRules.Services.EventService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEventInstancesResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/event1", IsWrapped=true)]
    internal class GetEventInstancesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/t-1", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://docs.oasis-open.org/wsn/t-1")]
        public TopicSetType TopicSet;
        
        public GetEventInstancesResponse() {
        }
        
        public GetEventInstancesResponse(TopicSetType TopicSet) {
            this.TopicSet = TopicSet;
        }
    }
}
