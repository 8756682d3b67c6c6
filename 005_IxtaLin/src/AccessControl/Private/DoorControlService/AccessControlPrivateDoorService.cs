#pragma warning disable 1591

namespace IxtaLin.AccessControl.Private.DoorControlService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoorConfigurationList", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    internal class GetDoorConfigurationListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public int Limit;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        public string StartReference;
        
        public GetDoorConfigurationListRequest() {
        }
        
        public GetDoorConfigurationListRequest(int Limit, string StartReference) {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoorConfigurationListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    internal class GetDoorConfigurationListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("DoorConfiguration")]
        public DoorConfiguration[] DoorConfiguration;
        
        public GetDoorConfigurationListResponse() {
        }
        
        public GetDoorConfigurationListResponse(string NextStartReference, DoorConfiguration[] DoorConfiguration) {
            this.NextStartReference = NextStartReference;
            this.DoorConfiguration = DoorConfiguration;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDoorListResponse", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetDoorListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Door")]
        public Door[] Door;
        
        public GetDoorListResponse() {
        }
        
        public GetDoorListResponse(string NextStartReference, Door[] Door) {
            this.NextStartReference = NextStartReference;
            this.Door = Door;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPriorityConfigurationList", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetPriorityConfigurationListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        public int Limit;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=1)]
        public string StartReference;
        
        public GetPriorityConfigurationListRequest() {
        }
        
        public GetPriorityConfigurationListRequest(int Limit, string StartReference) {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPriorityConfigurationListResponse", WrapperNamespace="http://www.onvif.org/ver10/doorcontrol/wsdl", IsWrapped=true)]
    internal class GetPriorityConfigurationListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("PriorityConfiguration")]
        public PriorityConfiguration[] PriorityConfiguration;
        
        public GetPriorityConfigurationListResponse() {
        }
        
        public GetPriorityConfigurationListResponse(string NextStartReference, PriorityConfiguration[] PriorityConfiguration) {
            this.NextStartReference = NextStartReference;
            this.PriorityConfiguration = PriorityConfiguration;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class DoorControlPortClient : System.ServiceModel.ClientBase<DoorControlPort>, DoorControlPort {
        
        public DoorControlPortClient() {
        }
        
        public DoorControlPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DoorControlPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DoorControlPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DoorControlPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ServiceCapabilities GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorInfoListResponse DoorControlPort.GetDoorInfoList(GetDoorInfoListRequest request) {
            return base.Channel.GetDoorInfoList(request);
        }
        
        public string GetDoorInfoList(int Limit, string StartReference, out DoorInfo[] DoorInfo) {
            GetDoorInfoListRequest inValue = new GetDoorInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorInfoListResponse retVal = ((DoorControlPort)(this)).GetDoorInfoList(inValue);
            DoorInfo = retVal.DoorInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorInfoResponse DoorControlPort.GetDoorInfo(GetDoorInfoRequest request) {
            return base.Channel.GetDoorInfo(request);
        }
        
        public DoorInfo[] GetDoorInfo(string[] Token) {
            GetDoorInfoRequest inValue = new GetDoorInfoRequest();
            inValue.Token = Token;
            GetDoorInfoResponse retVal = ((DoorControlPort)(this)).GetDoorInfo(inValue);
            return retVal.DoorInfo;
        }
        
        public DoorState GetDoorState(string Token) {
            return base.Channel.GetDoorState(Token);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AccessDoorResponse DoorControlPort.AccessDoor(AccessDoorRequest request) {
            return base.Channel.AccessDoor(request);
        }
        
        public void AccessDoor(string Token, bool UseExtendedTime, string AccessTime, string OpenTooLongTime, string PreAlarmTime, AccessDoorExtension Extension) {
            AccessDoorRequest inValue = new AccessDoorRequest();
            inValue.Token = Token;
            inValue.UseExtendedTime = UseExtendedTime;
            inValue.AccessTime = AccessTime;
            inValue.OpenTooLongTime = OpenTooLongTime;
            inValue.PreAlarmTime = PreAlarmTime;
            inValue.Extension = Extension;
            ((DoorControlPort)(this)).AccessDoor(inValue);
        }
        
        public void LockDoor(string Token, string PriorityLevel, LockDoorExtension Extension) {
            base.Channel.LockDoor(Token, PriorityLevel, Extension);
        }
        
        public void UnlockDoor(string Token, string PriorityLevel, UnlockDoorExtension Extension) {
            base.Channel.UnlockDoor(Token, PriorityLevel, Extension);
        }
        
        public void BlockDoor(string Token, string PriorityLevel, BlockDoorExtension Extension) {
            base.Channel.BlockDoor(Token, PriorityLevel, Extension);
        }
        
        public void LockDownDoor(string Token, string PriorityLevel, LockDownDoorExtension Extension) {
            base.Channel.LockDownDoor(Token, PriorityLevel, Extension);
        }
        
        public void LockDownReleaseDoor(string Token, string PriorityLevel, LockDownReleaseDoorExtension Extension) {
            base.Channel.LockDownReleaseDoor(Token, PriorityLevel, Extension);
        }
        
        public void LockOpenDoor(string Token, string PriorityLevel, LockOpenDoorExtension Extension) {
            base.Channel.LockOpenDoor(Token, PriorityLevel, Extension);
        }
        
        public void LockOpenReleaseDoor(string Token, string PriorityLevel, LockOpenReleaseDoorExtension Extension) {
            base.Channel.LockOpenReleaseDoor(Token, PriorityLevel, Extension);
        }
        
        public void DoubleLockDoor(string Token, string PriorityLevel, DoubleLockDoorExtension Extension) {
            base.Channel.DoubleLockDoor(Token, PriorityLevel, Extension);
        }
        
        public void ReleaseDoor(string Token, string PriorityLevel, ReleaseDoorExtension Extension) {
            base.Channel.ReleaseDoor(Token, PriorityLevel, Extension);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetDoorResponse DoorControlPort.SetDoor(SetDoorRequest request) {
            return base.Channel.SetDoor(request);
        }
        
        public string[] SetDoor(Door[] Door) {
            SetDoorRequest inValue = new SetDoorRequest();
            inValue.Door = Door;
            SetDoorResponse retVal = ((DoorControlPort)(this)).SetDoor(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorListResponse DoorControlPort.GetDoorList(GetDoorListRequest request) {
            return base.Channel.GetDoorList(request);
        }
        
        public string GetDoorList(int Limit, string StartReference, out Door[] Door) {
            GetDoorListRequest inValue = new GetDoorListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorListResponse retVal = ((DoorControlPort)(this)).GetDoorList(inValue);
            Door = retVal.Door;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorResponse DoorControlPort.GetDoor(GetDoorRequest request) {
            return base.Channel.GetDoor(request);
        }
        
        public Door[] GetDoor(string[] Token) {
            GetDoorRequest inValue = new GetDoorRequest();
            inValue.Token = Token;
            GetDoorResponse retVal = ((DoorControlPort)(this)).GetDoor(inValue);
            return retVal.Door;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveDoorResponse DoorControlPort.RemoveDoor(RemoveDoorRequest request) {
            return base.Channel.RemoveDoor(request);
        }
        
        public void RemoveDoor(string[] Token) {
            RemoveDoorRequest inValue = new RemoveDoorRequest();
            inValue.Token = Token;
            ((DoorControlPort)(this)).RemoveDoor(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorPriorityStateResponse DoorControlPort.GetDoorPriorityState(GetDoorPriorityStateRequest request) {
            return base.Channel.GetDoorPriorityState(request);
        }
        
        public DoorPriorityAction[] GetDoorPriorityState(string Token) {
            GetDoorPriorityStateRequest inValue = new GetDoorPriorityStateRequest();
            inValue.Token = Token;
            GetDoorPriorityStateResponse retVal = ((DoorControlPort)(this)).GetDoorPriorityState(inValue);
            return retVal.DoorPriorityAction;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetPriorityConfigurationResponse DoorControlPort.SetPriorityConfiguration(SetPriorityConfigurationRequest request) {
            return base.Channel.SetPriorityConfiguration(request);
        }
        
        public string[] SetPriorityConfiguration(PriorityConfiguration[] PriorityConfiguration) {
            SetPriorityConfigurationRequest inValue = new SetPriorityConfigurationRequest();
            inValue.PriorityConfiguration = PriorityConfiguration;
            SetPriorityConfigurationResponse retVal = ((DoorControlPort)(this)).SetPriorityConfiguration(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPriorityConfigurationListResponse DoorControlPort.GetPriorityConfigurationList(GetPriorityConfigurationListRequest request) {
            return base.Channel.GetPriorityConfigurationList(request);
        }
        
        public string GetPriorityConfigurationList(int Limit, string StartReference, out PriorityConfiguration[] PriorityConfiguration) {
            GetPriorityConfigurationListRequest inValue = new GetPriorityConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetPriorityConfigurationListResponse retVal = ((DoorControlPort)(this)).GetPriorityConfigurationList(inValue);
            PriorityConfiguration = retVal.PriorityConfiguration;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPriorityConfigurationResponse DoorControlPort.GetPriorityConfiguration(GetPriorityConfigurationRequest request) {
            return base.Channel.GetPriorityConfiguration(request);
        }
        
        public PriorityConfiguration[] GetPriorityConfiguration(string[] Token) {
            GetPriorityConfigurationRequest inValue = new GetPriorityConfigurationRequest();
            inValue.Token = Token;
            GetPriorityConfigurationResponse retVal = ((DoorControlPort)(this)).GetPriorityConfiguration(inValue);
            return retVal.PriorityConfiguration;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemovePriorityConfigurationResponse DoorControlPort.RemovePriorityConfiguration(RemovePriorityConfigurationRequest request) {
            return base.Channel.RemovePriorityConfiguration(request);
        }
        
        public void RemovePriorityConfiguration(string[] Token) {
            RemovePriorityConfigurationRequest inValue = new RemovePriorityConfigurationRequest();
            inValue.Token = Token;
            ((DoorControlPort)(this)).RemovePriorityConfiguration(inValue);
        }
    }
}
#pragma warning restore 1591
