namespace IxtaLin.ActionRules.Services.EventService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetScheduledEventsResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/event1", IsWrapped=true)]
    internal class GetScheduledEventsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/event1", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ScheduledEvent", IsNullable=false)]
        public ScheduledEvent[] ScheduledEvents;
        
        public GetScheduledEventsResponse() {
        }
        
        public GetScheduledEventsResponse(ScheduledEvent[] ScheduledEvents) {
            this.ScheduledEvents = ScheduledEvents;
        }
    }
}
