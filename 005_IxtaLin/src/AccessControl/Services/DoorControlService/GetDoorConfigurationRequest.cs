using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorConfiguration", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorConfigurationRequest
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        [XmlElement("Token")]
        public  string[] Token;
        
        public  GetDoorConfigurationRequest()
        {
        }
        
        public  GetDoorConfigurationRequest(string[] Token)
        {
            this.Token = Token;
        }
    }
}
