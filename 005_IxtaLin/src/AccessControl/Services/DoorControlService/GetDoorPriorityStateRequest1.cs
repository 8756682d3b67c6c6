using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorPriorityState", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorPriorityStateRequest1
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  string Token;
        
        public  GetDoorPriorityStateRequest1()
        {
        }
        
        public  GetDoorPriorityStateRequest1(string Token)
        {
            this.Token = Token;
        }
    }
}
