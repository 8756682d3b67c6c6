namespace IxtaLin.ActionRules.Services.EventService;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[ServiceContract(Namespace="http://www.telvonex.com/branenor/ws/event1", ConfigurationName = "IxtaLin.ActionRules.Services.EventService.Event")]
internal interface Event
{

    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/GetEventInstances", ReplyAction="*")]
    [ServiceKnownType(typeof(ExtensibleDocumented))]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name="TopicSet")]
    GetEventInstancesResponse GetEventInstances(GetEventInstancesRequest request);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/GetEventInstances", ReplyAction="*")]
    System.Threading.Tasks.Task<GetEventInstancesResponse> GetEventInstancesAsync(GetEventInstancesRequest request);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", ReplyAction="*")]
    [FaultContract(typeof(InvalidScheduleFault), Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", Name="InvalidScheduleFault")]
    [FaultContract(typeof(InvalidScheduledEventIDFault), Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", Name="InvalidScheduledEventIDFault")]
    [FaultContract(typeof(ScheduledEventAlreadyExistsFault), Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", Name="ScheduledEventAlreadyExistsFault")]
    [ServiceKnownType(typeof(ExtensibleDocumented))]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name="EventID")]
    string AddScheduledEvent(IxtaLin.ActionRules.Services.EventService.NewScheduledEvent NewScheduledEvent);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/AddScheduledEvent", ReplyAction="*")]
    [return: MessageParameter(Name="EventID")]
    System.Threading.Tasks.Task<string> AddScheduledEventAsync(IxtaLin.ActionRules.Services.EventService.NewScheduledEvent NewScheduledEvent);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/RemoveScheduledEvent", ReplyAction="*")]
    [FaultContract(typeof(ScheduledEventNotFoundFault), Action="http://www.telvonex.com/branenor/ws/event1/RemoveScheduledEvent", Name="ScheduledEventNotFoundFault")]
    [ServiceKnownType(typeof(ExtensibleDocumented))]
    [XmlSerializerFormat(SupportFaults=true)]
    void RemoveScheduledEvent(string EventID);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/RemoveScheduledEvent", ReplyAction="*")]
    System.Threading.Tasks.Task RemoveScheduledEventAsync(string EventID);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/GetScheduledEvents", ReplyAction="*")]
    [ServiceKnownType(typeof(ExtensibleDocumented))]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name="ScheduledEvents")]
    GetScheduledEventsResponse GetScheduledEvents(GetScheduledEventsRequest request);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/GetScheduledEvents", ReplyAction="*")]
    System.Threading.Tasks.Task<GetScheduledEventsResponse> GetScheduledEventsAsync(GetScheduledEventsRequest request);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/ChangeVirtualInputState", ReplyAction="*")]
    [ServiceKnownType(typeof(ExtensibleDocumented))]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name="stateChanged")]
    bool ChangeVirtualInputState(int port, bool active);
    
    [OperationContract(Action="http://www.telvonex.com/branenor/ws/event1/ChangeVirtualInputState", ReplyAction="*")]
    [return: MessageParameter(Name="stateChanged")]
    System.Threading.Tasks.Task<bool> ChangeVirtualInputStateAsync(int port, bool active);
}
