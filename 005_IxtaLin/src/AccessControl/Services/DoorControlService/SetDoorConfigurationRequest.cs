using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "SetDoorConfiguration", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class SetDoorConfigurationRequest
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order = 0)]
        [XmlElement("DoorConfiguration")]
        public  DoorConfiguration[] DoorConfiguration;

        public  SetDoorConfigurationRequest()
        {
        }
        
        public  SetDoorConfigurationRequest(DoorConfiguration[] DoorConfiguration)
        {
            this.DoorConfiguration = DoorConfiguration;
        }
    }
}
