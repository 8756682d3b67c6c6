namespace IxtaLin.AccessControl.Services.DoorControlService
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
    [XmlType(TypeName="ReleaseDoorExtension", Namespace="http://www.telvonex.com/branenor/ws/DoorControl")]
    [Serializable]
    public class ReleaseDoorExtension1
    {
        [XmlAnyElement(Order=0)]
        public XmlElement[] Any { get; set; }

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr { get; set; }
    }
}
