namespace IxtaLin.AccessControl.Private.DoorControlService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;

    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    [Serializable]
    public class ServiceCapabilities
    {
        [XmlAnyElement(Order=0)]
        public XmlElement[] Any { get; set; }

        [XmlAttribute]
        public uint MaxLimit { get; set; }

        [XmlAttribute]
        public bool GetDoorSupported { get; set; }

        [XmlIgnore]
        public bool GetDoorSupportedSpecified { get; set; }

        [XmlAttribute]
        public bool SetDoorSupported { get; set; }

        [XmlIgnore]
        public bool SetDoorSupportedSpecified { get; set; }

        [XmlAttribute]
        public bool PriorityConfigurationSupported { get; set; }

        [XmlIgnore]
        public bool PriorityConfigurationSupportedSpecified { get; set; }

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr { get; set; }
    }
}
