namespace IxtaLin.AccessControl.Services.DoorControlService {
    using System.Xml.Serialization;

    /// <summary>The standard door control port: the operations the client calls.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", ConfigurationName="IxtaLin.AccessControl.Services.DoorControlService.DoorControlPort")]
    internal interface DoorControlPort {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoorList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetDoorListResponse GetDoorList(GetDoorListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetDoorResponse GetDoor(GetDoorRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/AccessDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        AccessDoorResponse AccessDoor(AccessDoorRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/LockDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        void LockDoor(string Token, string PriorityLevel, LockDoorExtension Extension);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/UnlockDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        void UnlockDoor(string Token, string PriorityLevel, UnlockDoorExtension Extension);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoorList", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetDoorListRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        public int Limit;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=1)]
        public string StartReference;

        public GetDoorListRequest() {
        }

        public GetDoorListRequest(int Limit, string StartReference) {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoorListResponse", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetDoorListResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        public string NextStartReference;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=1)]
        [XmlElement("Door")]
        public Door[] Door;

        public GetDoorListResponse() {
        }

        public GetDoorListResponse(string NextStartReference, Door[] Door) {
            this.NextStartReference = NextStartReference;
            this.Door = Door;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoor", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetDoorRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        [XmlElement("Token")]
        public string[] Token;

        public GetDoorRequest() {
        }

        public GetDoorRequest(string[] Token) {
            this.Token = Token;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoorResponse", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetDoorResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        [XmlElement("Door")]
        public Door[] Door;

        public GetDoorResponse() {
        }

        public GetDoorResponse(Door[] Door) {
            this.Door = Door;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AccessDoor", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class AccessDoorRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        public string Token;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=1)]
        public bool UseExtendedTime;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=2)]
        [XmlElement(DataType="duration")]
        public string AccessTime;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=3)]
        [XmlElement(DataType="duration")]
        public string OpenTooLongTime;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=4)]
        [XmlElement(DataType="duration")]
        public string PreAlarmTime;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=5)]
        public AccessDoorExtension Extension;

        public AccessDoorRequest() {
        }

        public AccessDoorRequest(string Token, bool UseExtendedTime, string AccessTime, string OpenTooLongTime, string PreAlarmTime, AccessDoorExtension Extension) {
            this.Token = Token;
            this.UseExtendedTime = UseExtendedTime;
            this.AccessTime = AccessTime;
            this.OpenTooLongTime = OpenTooLongTime;
            this.PreAlarmTime = PreAlarmTime;
            this.Extension = Extension;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AccessDoorResponse", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class AccessDoorResponse {

        public AccessDoorResponse() {
        }
    }
}
