using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName="GetPriorityConfigurationList", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetPriorityConfigurationListRequest1
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order = 0)]
        public  int Limit;
        
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        public  string StartReference;
        
        public GetPriorityConfigurationListRequest1()
        {
        }
        
        public  GetPriorityConfigurationListRequest1(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
}
