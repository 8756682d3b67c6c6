using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "GetDoorConfigurationListResponse", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class GetDoorConfigurationListResponse
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  string NextStartReference;
        
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        [XmlElement("DoorConfiguration")]
        public  DoorConfiguration[] DoorConfiguration;
        
        public  GetDoorConfigurationListResponse()
        {
        }
        
        public  GetDoorConfigurationListResponse(string NextStartReference, DoorConfiguration[] DoorConfiguration) {
            this.NextStartReference = NextStartReference;
            this.DoorConfiguration = DoorConfiguration;
        }
    }
}
