namespace IxtaLin.ActionRules.Private.EventService {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;


    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetEventInstancesResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/event1", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    internal class GetEventInstancesResponse {

        [MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/t-1", Order=0)]
        [XmlElementAttribute(Namespace="http://docs.oasis-open.org/wsn/t-1")]
        public TopicSetType TopicSet;

        public GetEventInstancesResponse() {
        }
        
        public GetEventInstancesResponse(TopicSetType TopicSet) {
            this.TopicSet = TopicSet;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    internal class EventClient : ClientBase<Event>, Event {
        public EventClient() {
        }
        
        public EventClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EventClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EventClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EventClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::IxtaLin.ActionRules.Private.EventService.GetEventInstancesResponse global::IxtaLin.ActionRules.Private.EventService.Event.GetEventInstances(global::IxtaLin.ActionRules.Private.EventService.GetEventInstancesRequest request) {
            return base.Channel.GetEventInstances(request);
        }
        
        public TopicSetType GetEventInstances() {
            global::IxtaLin.ActionRules.Private.EventService.GetEventInstancesRequest inValue = new global::IxtaLin.ActionRules.Private.EventService.GetEventInstancesRequest();
            global::IxtaLin.ActionRules.Private.EventService.GetEventInstancesResponse retVal = ((global::IxtaLin.ActionRules.Private.EventService.Event)(this)).GetEventInstances(inValue);
            return retVal.TopicSet;
        }
        
        public string AddScheduledEvent(NewScheduledEvent NewScheduledEvent) {
            return base.Channel.AddScheduledEvent(NewScheduledEvent);
        }
        
        public void RemoveScheduledEvent(string EventID) {
            base.Channel.RemoveScheduledEvent(EventID);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::IxtaLin.ActionRules.Private.EventService.GetScheduledEventsResponse global::IxtaLin.ActionRules.Private.EventService.Event.GetScheduledEvents(global::IxtaLin.ActionRules.Private.EventService.GetScheduledEventsRequest request) {
            return base.Channel.GetScheduledEvents(request);
        }
        
        public ScheduledEvent[] GetScheduledEvents(ScheduleFilter ScheduleFilter) {
            global::IxtaLin.ActionRules.Private.EventService.GetScheduledEventsRequest inValue = new global::IxtaLin.ActionRules.Private.EventService.GetScheduledEventsRequest();
            inValue.ScheduleFilter = ScheduleFilter;
            global::IxtaLin.ActionRules.Private.EventService.GetScheduledEventsResponse retVal = ((global::IxtaLin.ActionRules.Private.EventService.Event)(this)).GetScheduledEvents(inValue);
            return retVal.ScheduledEvents;
        }
        
        public bool ChangeVirtualInputState(int port, bool active) {
            return base.Channel.ChangeVirtualInputState(port, active);
        }
    }
}
