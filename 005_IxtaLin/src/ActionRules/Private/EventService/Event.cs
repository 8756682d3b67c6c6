namespace IxtaLin.ActionRules.Private.EventService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/event1", ConfigurationName="IxtaLin.ActionRules.Private.EventService.Event")]
    internal interface Event {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/event1/GetEventInstances", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="TopicSet")]
        GetEventInstancesResponse GetEventInstances(GetEventInstancesRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidScheduleFault), Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", Name="InvalidScheduleFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidScheduledEventIDFault), Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", Name="InvalidScheduledEventIDFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(ScheduledEventAlreadyExistsFault), Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", Name="ScheduledEventAlreadyExistsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="EventID")]
        string AddScheduledEvent(NewScheduledEvent NewScheduledEvent);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/event1/RemoveScheduledEvent", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ScheduledEventNotFoundFault), Action="http://www.telvonex.com/branenor/ws/event1/RemoveScheduledEvent", Name="ScheduledEventNotFoundFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        void RemoveScheduledEvent(string EventID);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/event1/GetScheduledEvents", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ScheduledEvents")]
        GetScheduledEventsResponse GetScheduledEvents(GetScheduledEventsRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/event1/ChangeVirtualInputState", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="stateChanged")]
        bool ChangeVirtualInputState(int port, bool active);
    }
}
