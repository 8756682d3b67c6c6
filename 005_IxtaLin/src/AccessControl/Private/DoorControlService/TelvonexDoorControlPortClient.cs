#pragma warning disable 1591

namespace IxtaLin.AccessControl.Private.DoorControlService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class TelvonexDoorControlPortClient : System.ServiceModel.ClientBase<TelvonexDoorControlPort>, TelvonexDoorControlPort {
        public TelvonexDoorControlPortClient() {
        }
        
        public TelvonexDoorControlPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TelvonexDoorControlPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TelvonexDoorControlPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TelvonexDoorControlPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorConfigurationListResponse TelvonexDoorControlPort.GetDoorConfigurationList(GetDoorConfigurationListRequest request) {
            return base.Channel.GetDoorConfigurationList(request);
        }
        
        public string GetDoorConfigurationList(int Limit, string StartReference, out DoorConfiguration[] DoorConfiguration) {
            GetDoorConfigurationListRequest inValue = new GetDoorConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorConfigurationListResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorConfigurationList(inValue);
            DoorConfiguration = retVal.DoorConfiguration;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorConfigurationResponse TelvonexDoorControlPort.GetDoorConfiguration(GetDoorConfigurationRequest request) {
            return base.Channel.GetDoorConfiguration(request);
        }
        
        public DoorConfiguration[] GetDoorConfiguration(string[] Token) {
            GetDoorConfigurationRequest inValue = new GetDoorConfigurationRequest();
            inValue.Token = Token;
            GetDoorConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorConfiguration(inValue);
            return retVal.DoorConfiguration;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetDoorConfigurationResponse TelvonexDoorControlPort.SetDoorConfiguration(SetDoorConfigurationRequest request) {
            return base.Channel.SetDoorConfiguration(request);
        }
        
        public string[] SetDoorConfiguration(DoorConfiguration[] DoorConfiguration) {
            SetDoorConfigurationRequest inValue = new SetDoorConfigurationRequest();
            inValue.DoorConfiguration = DoorConfiguration;
            SetDoorConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).SetDoorConfiguration(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveDoorConfigurationResponse TelvonexDoorControlPort.RemoveDoorConfiguration(RemoveDoorConfigurationRequest request) {
            return base.Channel.RemoveDoorConfiguration(request);
        }
        
        public void RemoveDoorConfiguration(string[] Token) {
            RemoveDoorConfigurationRequest inValue = new RemoveDoorConfigurationRequest();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemoveDoorConfiguration(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorConfigurationInfoResponse TelvonexDoorControlPort.GetDoorConfigurationInfo(GetDoorConfigurationInfoRequest request) {
            return base.Channel.GetDoorConfigurationInfo(request);
        }
        
        public ConfigurationInfo[] GetDoorConfigurationInfo(string Token) {
            GetDoorConfigurationInfoRequest inValue = new GetDoorConfigurationInfoRequest();
            inValue.Token = Token;
            GetDoorConfigurationInfoResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorConfigurationInfo(inValue);
            return retVal.ConfigurationInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetDoorScheduleConfigurationResponse TelvonexDoorControlPort.SetDoorScheduleConfiguration(SetDoorScheduleConfigurationRequest request) {
            return base.Channel.SetDoorScheduleConfiguration(request);
        }
        
        public string[] SetDoorScheduleConfiguration(DoorScheduleConfiguration[] DoorScheduleConfiguration) {
            SetDoorScheduleConfigurationRequest inValue = new SetDoorScheduleConfigurationRequest();
            inValue.DoorScheduleConfiguration = DoorScheduleConfiguration;
            SetDoorScheduleConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).SetDoorScheduleConfiguration(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorScheduleConfigurationListResponse TelvonexDoorControlPort.GetDoorScheduleConfigurationList(GetDoorScheduleConfigurationListRequest request) {
            return base.Channel.GetDoorScheduleConfigurationList(request);
        }
        
        public string GetDoorScheduleConfigurationList(int Limit, string StartReference, out DoorScheduleConfiguration[] DoorScheduleConfiguration) {
            GetDoorScheduleConfigurationListRequest inValue = new GetDoorScheduleConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorScheduleConfigurationListResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorScheduleConfigurationList(inValue);
            DoorScheduleConfiguration = retVal.DoorScheduleConfiguration;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorScheduleConfigurationResponse TelvonexDoorControlPort.GetDoorScheduleConfiguration(GetDoorScheduleConfigurationRequest request) {
            return base.Channel.GetDoorScheduleConfiguration(request);
        }
        
        public DoorScheduleConfiguration[] GetDoorScheduleConfiguration(string[] Token) {
            GetDoorScheduleConfigurationRequest inValue = new GetDoorScheduleConfigurationRequest();
            inValue.Token = Token;
            GetDoorScheduleConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorScheduleConfiguration(inValue);
            return retVal.DoorScheduleConfiguration;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveDoorScheduleConfigurationResponse TelvonexDoorControlPort.RemoveDoorScheduleConfiguration(RemoveDoorScheduleConfigurationRequest request) {
            return base.Channel.RemoveDoorScheduleConfiguration(request);
        }
        
        public void RemoveDoorScheduleConfiguration(string[] Token) {
            RemoveDoorScheduleConfigurationRequest inValue = new RemoveDoorScheduleConfigurationRequest();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemoveDoorScheduleConfiguration(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AccessDoorWithoutUnlockResponse TelvonexDoorControlPort.AccessDoorWithoutUnlock(AccessDoorWithoutUnlockRequest request) {
            return base.Channel.AccessDoorWithoutUnlock(request);
        }
        
        public void AccessDoorWithoutUnlock(string Token, bool UseExtendedTime, string AccessTime, string OpenTooLongTime, string PreAlarmTime, AccessDoorWithoutUnlockExtension Extension) {
            AccessDoorWithoutUnlockRequest inValue = new AccessDoorWithoutUnlockRequest();
            inValue.Token = Token;
            inValue.UseExtendedTime = UseExtendedTime;
            inValue.AccessTime = AccessTime;
            inValue.OpenTooLongTime = OpenTooLongTime;
            inValue.PreAlarmTime = PreAlarmTime;
            inValue.Extension = Extension;
            ((TelvonexDoorControlPort)(this)).AccessDoorWithoutUnlock(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetDoorResponse1 TelvonexDoorControlPort.SetDoor(SetDoorRequest1 request) {
            return base.Channel.SetDoor(request);
        }
        
        public string[] SetDoor(Door1[] Door) {
            SetDoorRequest1 inValue = new SetDoorRequest1();
            inValue.Door = Door;
            SetDoorResponse1 retVal = ((TelvonexDoorControlPort)(this)).SetDoor(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorListResponse1 TelvonexDoorControlPort.GetDoorList(GetDoorListRequest1 request) {
            return base.Channel.GetDoorList(request);
        }
        
        public string GetDoorList(int Limit, string StartReference, out Door1[] Door) {
            GetDoorListRequest1 inValue = new GetDoorListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorListResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetDoorList(inValue);
            Door = retVal.Door;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorResponse1 TelvonexDoorControlPort.GetDoor(GetDoorRequest1 request) {
            return base.Channel.GetDoor(request);
        }
        
        public Door1[] GetDoor(string[] Token) {
            GetDoorRequest1 inValue = new GetDoorRequest1();
            inValue.Token = Token;
            GetDoorResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetDoor(inValue);
            return retVal.Door;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveDoorResponse1 TelvonexDoorControlPort.RemoveDoor(RemoveDoorRequest1 request) {
            return base.Channel.RemoveDoor(request);
        }
        
        public void RemoveDoor(string[] Token) {
            RemoveDoorRequest1 inValue = new RemoveDoorRequest1();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemoveDoor(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDoorPriorityStateResponse1 TelvonexDoorControlPort.GetDoorPriorityState(GetDoorPriorityStateRequest1 request) {
            return base.Channel.GetDoorPriorityState(request);
        }
        
        public DoorPriorityAction1[] GetDoorPriorityState(string Token) {
            GetDoorPriorityStateRequest1 inValue = new GetDoorPriorityStateRequest1();
            inValue.Token = Token;
            GetDoorPriorityStateResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetDoorPriorityState(inValue);
            return retVal.DoorPriorityAction;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetPriorityConfigurationResponse1 TelvonexDoorControlPort.SetPriorityConfiguration(SetPriorityConfigurationRequest1 request) {
            return base.Channel.SetPriorityConfiguration(request);
        }
        
        public string[] SetPriorityConfiguration(PriorityConfiguration1[] PriorityConfiguration) {
            SetPriorityConfigurationRequest1 inValue = new SetPriorityConfigurationRequest1();
            inValue.PriorityConfiguration = PriorityConfiguration;
            SetPriorityConfigurationResponse1 retVal = ((TelvonexDoorControlPort)(this)).SetPriorityConfiguration(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPriorityConfigurationListResponse1 TelvonexDoorControlPort.GetPriorityConfigurationList(GetPriorityConfigurationListRequest1 request) {
            return base.Channel.GetPriorityConfigurationList(request);
        }
        
        public string GetPriorityConfigurationList(int Limit, string StartReference, out PriorityConfiguration1[] PriorityConfiguration) {
            GetPriorityConfigurationListRequest1 inValue = new GetPriorityConfigurationListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetPriorityConfigurationListResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetPriorityConfigurationList(inValue);
            PriorityConfiguration = retVal.PriorityConfiguration;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPriorityConfigurationResponse1 TelvonexDoorControlPort.GetPriorityConfiguration(GetPriorityConfigurationRequest1 request) {
            return base.Channel.GetPriorityConfiguration(request);
        }
        
        public PriorityConfiguration1[] GetPriorityConfiguration(string[] Token) {
            GetPriorityConfigurationRequest1 inValue = new GetPriorityConfigurationRequest1();
            inValue.Token = Token;
            GetPriorityConfigurationResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetPriorityConfiguration(inValue);
            return retVal.PriorityConfiguration;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemovePriorityConfigurationResponse1 TelvonexDoorControlPort.RemovePriorityConfiguration(RemovePriorityConfigurationRequest1 request) {
            return base.Channel.RemovePriorityConfiguration(request);
        }
        
        public void RemovePriorityConfiguration(string[] Token) {
            RemovePriorityConfigurationRequest1 inValue = new RemovePriorityConfigurationRequest1();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemovePriorityConfiguration(inValue);
        }
        
        public void ReleaseDoor(string Token, string PriorityLevel, ReleaseDoorExtension1 Extension) {
            base.Channel.ReleaseDoor(Token, PriorityLevel, Extension);
        }
        
        public void GetRemoteDoorTokens(ref string Token) {
            base.Channel.GetRemoteDoorTokens(ref Token);
        }
    }
}
#pragma warning restore 1591
