using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace IxtaLin.ActionRules.Services.EventService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace="http://www.telvonex.com/branenor/ws/event1")]
public enum ScheduledType {
    Interval,
    Pulse,
}
