using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName="GetDoorList", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorListRequest1
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  int Limit;
        
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        public  string StartReference;
        
        public  GetDoorListRequest1()
        {
        }
        
        public  GetDoorListRequest1(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
}
