using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorScheduleConfigurationListResponse", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorScheduleConfigurationListResponse
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  string NextStartReference;
        
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        [XmlElement("DoorScheduleConfiguration")]
        public  DoorScheduleConfiguration[] DoorScheduleConfiguration;
        
        public  GetDoorScheduleConfigurationListResponse()
        {
        }
        
        public  GetDoorScheduleConfigurationListResponse(string NextStartReference, DoorScheduleConfiguration[] DoorScheduleConfiguration) {
            this.NextStartReference = NextStartReference;
            this.DoorScheduleConfiguration = DoorScheduleConfiguration;
        }
    }
}
