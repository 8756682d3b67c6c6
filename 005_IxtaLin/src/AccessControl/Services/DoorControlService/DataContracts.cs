namespace IxtaLin.AccessControl.Services.DoorControlService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;

    // The door control data contracts: the members the clients read, types only for the rest.

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlInclude(typeof(Door))]
    [XmlInclude(typeof(Door1))]
    [XmlInclude(typeof(DoorConfiguration))]
    [XmlType(Namespace = "http://www.onvif.org/ver10/pacs")]
    public class DataEntity
    {
        [XmlAttribute]
        public string token { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public class Door : DataEntity
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(TypeName = "Door", Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class Door1 : DataEntity
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class DoorConfiguration : DataEntity
    {
        [XmlElement(Order = 0)]
        public string DeviceUUID { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public class AccessDoorExtension
    {
        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public class LockDoorExtension
    {
        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public class UnlockDoorExtension
    {
        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class AccessDoorWithoutUnlockExtension
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class DoorScheduleConfiguration : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "PriorityConfiguration", Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class PriorityConfiguration1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "DoorPriorityAction", Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class DoorPriorityAction1
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl")]
    public class ConfigurationInfo
    {
    }
}
