using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorConfigurationInfo", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorConfigurationInfoRequest
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  string Token;
        
        public  GetDoorConfigurationInfoRequest()
        {
        }
        
        public  GetDoorConfigurationInfoRequest(string Token)
        {
            this.Token = Token;
        }
    }
}
