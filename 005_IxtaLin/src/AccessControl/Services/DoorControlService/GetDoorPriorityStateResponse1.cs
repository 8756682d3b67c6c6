using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorPriorityStateResponse", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorPriorityStateResponse1
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        [XmlElement("DoorPriorityAction")]
        public  DoorPriorityAction1[] DoorPriorityAction;
        
        public  GetDoorPriorityStateResponse1()
        {
        }
        
        public  GetDoorPriorityStateResponse1(DoorPriorityAction1[] DoorPriorityAction)
        {
            this.DoorPriorityAction = DoorPriorityAction;
        }
    }
}
