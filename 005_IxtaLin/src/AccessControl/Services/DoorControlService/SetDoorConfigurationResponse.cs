using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "SetDoorConfigurationResponse", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class SetDoorConfigurationResponse
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order = 0)]
        [XmlElement("Token")]
        public  string[] Token;
        
        public  SetDoorConfigurationResponse()
        {
        }
        
        public  SetDoorConfigurationResponse(string[] Token)
        {
            this.Token = Token;
        }
    }
}
