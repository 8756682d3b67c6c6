using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName = "AccessDoorWithoutUnlock", WrapperNamespace = "http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped = true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class AccessDoorWithoutUnlockRequest
    {
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public  string Token;
        
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        public  bool UseExtendedTime;
        
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=2)]
        [XmlElement(DataType="duration")]
        public  string AccessTime;
        
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=3)]
        [XmlElement(DataType="duration")]
        public  string OpenTooLongTime;
        
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=4)]
        [XmlElement(DataType="duration")]
        public  string PreAlarmTime;
        
        [MessageBodyMember(Namespace = "http://www.telvonex.com/branenor/ws/DoorControl", Order=5)]
        public  AccessDoorWithoutUnlockExtension Extension;
        
        public  AccessDoorWithoutUnlockRequest()
        {
        }

        public  AccessDoorWithoutUnlockRequest(string Token, bool UseExtendedTime, string AccessTime, string OpenTooLongTime, string PreAlarmTime, AccessDoorWithoutUnlockExtension Extension)
        {
            this.Token = Token;
            this.UseExtendedTime = UseExtendedTime;
            this.AccessTime = AccessTime;
            this.OpenTooLongTime = OpenTooLongTime;
            this.PreAlarmTime = PreAlarmTime;
            this.Extension = Extension;
        }
    }
}
