using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "RemoveDoorConfiguration", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class RemoveDoorConfigurationRequest
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order = 0)]
        [XmlElement("Token")]
        public  string[] Token;

        public RemoveDoorConfigurationRequest()
        {
        }
        
        public  RemoveDoorConfigurationRequest(string[] Token)
        {
            this.Token = Token;
        }
    }
}
