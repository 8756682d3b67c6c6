using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorListResponse", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorListResponse1
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  string NextStartReference;
        
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order = 1)]
        [XmlElement("Door")]
        public  Door1[] Door;
        
        public  GetDoorListResponse1()
        {
        }
        
        public  GetDoorListResponse1(string NextStartReference, Door1[] Door) {
            this.NextStartReference = NextStartReference;
            this.Door = Door;
        }
    }
}
