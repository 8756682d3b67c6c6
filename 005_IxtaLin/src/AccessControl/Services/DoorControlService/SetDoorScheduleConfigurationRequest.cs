using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "SetDoorScheduleConfiguration", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class SetDoorScheduleConfigurationRequest
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order = 0)]
        [XmlElement("DoorScheduleConfiguration")]
        public  DoorScheduleConfiguration[] DoorScheduleConfiguration;

        public  SetDoorScheduleConfigurationRequest()
        {
        }
        
        public  SetDoorScheduleConfigurationRequest(DoorScheduleConfiguration[] DoorScheduleConfiguration)
        {
            this.DoorScheduleConfiguration = DoorScheduleConfiguration;
        }
    }
}
