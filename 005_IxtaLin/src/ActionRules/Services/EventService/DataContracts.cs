namespace IxtaLin.ActionRules.Services.EventService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;

    // The event1 data contracts: the members the clients read or set, types only for the faults.

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlInclude(typeof(TopicSetType))]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/t-1")]
    public class ExtensibleDocumented
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/t-1")]
    public class TopicSetType : ExtensibleDocumented
    {
        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class ICalendar
    {
        [XmlAttribute]
        public string Dialect { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class Schedule
    {
        [XmlElement(Order = 0)]
        public ICalendar ICalendar { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class NewScheduledEvent
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public string EventID { get; set; }

        [XmlElement(Order = 2)]
        public Schedule Schedule { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class ScheduledEvent
    {
        [XmlElement(Order = 0)]
        public string EventID { get; set; }

        [XmlElement(Order = 1)]
        public string Name { get; set; }

        [XmlElement(Order = 2)]
        public Schedule Schedule { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class ScheduleFilter
    {
        [XmlElement(Order = 0)]
        public string ScheduleID { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class InvalidScheduleFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class InvalidScheduledEventIDFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class ScheduledEventAlreadyExistsFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/event1")]
    public class ScheduledEventNotFoundFault
    {
    }
}
