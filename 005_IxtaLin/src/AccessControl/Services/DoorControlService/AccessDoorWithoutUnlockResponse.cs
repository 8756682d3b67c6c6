using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "AccessDoorWithoutUnlockResponse", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class AccessDoorWithoutUnlockResponse
    {
        public  AccessDoorWithoutUnlockResponse()
        {
        }
    }
}
