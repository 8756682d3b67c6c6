namespace IxtaLin.ActionRules.Services.EventService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading.Tasks;

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    internal class EventClient : ClientBase<Event>, Event
    {

        public EventClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetEventInstancesResponse Event.GetEventInstances(GetEventInstancesRequest request)
        {
            return base.Channel.GetEventInstances(request);
        }

        public TopicSetType GetEventInstances()
        {
            GetEventInstancesRequest inValue = new GetEventInstancesRequest();
            GetEventInstancesResponse retVal = ((Event)(this)).GetEventInstances(inValue);
            return retVal.TopicSet;
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEventInstancesResponse> Event.GetEventInstancesAsync(GetEventInstancesRequest request)
        {
            return base.Channel.GetEventInstancesAsync(request);
        }

        public System.Threading.Tasks.Task<GetEventInstancesResponse> GetEventInstancesAsync()
        {
            GetEventInstancesRequest inValue = new GetEventInstancesRequest();
            return ((Event)(this)).GetEventInstancesAsync(inValue);
        }

        public string AddScheduledEvent(NewScheduledEvent NewScheduledEvent)
        {
            return base.Channel.AddScheduledEvent(NewScheduledEvent);
        }

        public System.Threading.Tasks.Task<string> AddScheduledEventAsync(NewScheduledEvent NewScheduledEvent)
        {
            return base.Channel.AddScheduledEventAsync(NewScheduledEvent);
        }

        public void RemoveScheduledEvent(string EventID)
        {
            base.Channel.RemoveScheduledEvent(EventID);
        }

        public System.Threading.Tasks.Task RemoveScheduledEventAsync(string EventID)
        {
            return base.Channel.RemoveScheduledEventAsync(EventID);
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetScheduledEventsResponse Event.GetScheduledEvents(GetScheduledEventsRequest request)
        {
            return base.Channel.GetScheduledEvents(request);
        }

        public ScheduledEvent[] GetScheduledEvents(ScheduleFilter ScheduleFilter)
        {
            GetScheduledEventsRequest inValue = new GetScheduledEventsRequest();
            inValue.ScheduleFilter = ScheduleFilter;
            GetScheduledEventsResponse retVal = ((Event)(this)).GetScheduledEvents(inValue);
            return retVal.ScheduledEvents;
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetScheduledEventsResponse> Event.GetScheduledEventsAsync(GetScheduledEventsRequest request)
        {
            return base.Channel.GetScheduledEventsAsync(request);
        }

        public System.Threading.Tasks.Task<GetScheduledEventsResponse> GetScheduledEventsAsync(ScheduleFilter ScheduleFilter)
        {
            GetScheduledEventsRequest inValue = new GetScheduledEventsRequest();
            inValue.ScheduleFilter = ScheduleFilter;
            return ((Event)(this)).GetScheduledEventsAsync(inValue);
        }

        public bool ChangeVirtualInputState(int port, bool active)
        {
            return base.Channel.ChangeVirtualInputState(port, active);
        }

        public System.Threading.Tasks.Task<bool> ChangeVirtualInputStateAsync(int port, bool active)
        {
            return base.Channel.ChangeVirtualInputStateAsync(port, active);
        }

        public virtual Task OpenAsync()
        {
            return Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new Action<IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        public virtual Task CloseAsync()
        {
            return Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new Action<IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
    }
}
