using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace IxtaLin.AccessControl.Services.DoorControlService
{   
    [DebuggerStepThrough()]
	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	internal class TelvonexDoorControlPortClient : System.ServiceModel.ClientBase<TelvonexDoorControlPort>, TelvonexDoorControlPort {
        public TelvonexDoorControlPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress): 
                base(binding, remoteAddress) {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorConfigurationListResponse TelvonexDoorControlPort.GetDoorConfigurationList(GetDoorConfigurationListRequest request) {
            return base.Channel.GetDoorConfigurationList(request);
        }
        
        public string GetDoorConfigurationList(int Limit, string StartReference, out DoorConfiguration[] DoorConfiguration) {
            var inValue = new GetDoorConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorConfigurationListResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorConfigurationList(inValue);
            DoorConfiguration = retVal.DoorConfiguration;
            return retVal.NextStartReference;
        }
        
        public Task<GetDoorConfigurationListResponse> GetDoorConfigurationListAsync(GetDoorConfigurationListRequest request) {
            return base.Channel.GetDoorConfigurationListAsync(request);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorConfigurationResponse TelvonexDoorControlPort.GetDoorConfiguration(GetDoorConfigurationRequest request) {
            return base.Channel.GetDoorConfiguration(request);
        }
        
        public DoorConfiguration[] GetDoorConfiguration(string[] Token) {
            var inValue = new GetDoorConfigurationRequest();
            inValue.Token = Token;
            GetDoorConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorConfiguration(inValue);
            return retVal.DoorConfiguration;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetDoorConfigurationResponse> TelvonexDoorControlPort.GetDoorConfigurationAsync(GetDoorConfigurationRequest request) {
            return base.Channel.GetDoorConfigurationAsync(request);
        }
        
        public Task<GetDoorConfigurationResponse> GetDoorConfigurationAsync(string[] Token) {
            var inValue = new GetDoorConfigurationRequest();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).GetDoorConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SetDoorConfigurationResponse TelvonexDoorControlPort.SetDoorConfiguration(SetDoorConfigurationRequest request) {
            return base.Channel.SetDoorConfiguration(request);
        }
        
        public string[] SetDoorConfiguration(DoorConfiguration[] DoorConfiguration) {
            var inValue = new SetDoorConfigurationRequest();
            inValue.DoorConfiguration = DoorConfiguration;
            SetDoorConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).SetDoorConfiguration(inValue);
            return retVal.Token;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<SetDoorConfigurationResponse> TelvonexDoorControlPort.SetDoorConfigurationAsync(SetDoorConfigurationRequest request) {
            return base.Channel.SetDoorConfigurationAsync(request);
        }
        
        public Task<SetDoorConfigurationResponse> SetDoorConfigurationAsync(DoorConfiguration[] DoorConfiguration) {
            var inValue = new SetDoorConfigurationRequest();
            inValue.DoorConfiguration = DoorConfiguration;
            return ((TelvonexDoorControlPort)(this)).SetDoorConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemoveDoorConfigurationResponse TelvonexDoorControlPort.RemoveDoorConfiguration(RemoveDoorConfigurationRequest request) {
            return base.Channel.RemoveDoorConfiguration(request);
        }

        public void RemoveDoorConfiguration(string[] Token) {
            var inValue = new RemoveDoorConfigurationRequest();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemoveDoorConfiguration(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<RemoveDoorConfigurationResponse> TelvonexDoorControlPort.RemoveDoorConfigurationAsync(RemoveDoorConfigurationRequest request) {
            return base.Channel.RemoveDoorConfigurationAsync(request);
        }
        
        public Task<RemoveDoorConfigurationResponse> RemoveDoorConfigurationAsync(string[] Token) {
            var inValue = new RemoveDoorConfigurationRequest();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).RemoveDoorConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorConfigurationInfoResponse TelvonexDoorControlPort.GetDoorConfigurationInfo(GetDoorConfigurationInfoRequest request) {
            return base.Channel.GetDoorConfigurationInfo(request);
        }
        
        public ConfigurationInfo[] GetDoorConfigurationInfo(string Token) {
            var inValue = new GetDoorConfigurationInfoRequest();
            inValue.Token = Token;
            GetDoorConfigurationInfoResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorConfigurationInfo(inValue);
            return retVal.ConfigurationInfo;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetDoorConfigurationInfoResponse> TelvonexDoorControlPort.GetDoorConfigurationInfoAsync(GetDoorConfigurationInfoRequest request) {
            return base.Channel.GetDoorConfigurationInfoAsync(request);
        }
        
        public Task<GetDoorConfigurationInfoResponse> GetDoorConfigurationInfoAsync(string Token) {
            var inValue = new GetDoorConfigurationInfoRequest();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).GetDoorConfigurationInfoAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SetDoorScheduleConfigurationResponse TelvonexDoorControlPort.SetDoorScheduleConfiguration(SetDoorScheduleConfigurationRequest request) {
            return base.Channel.SetDoorScheduleConfiguration(request);
        }
        
        public string[] SetDoorScheduleConfiguration(DoorScheduleConfiguration[] DoorScheduleConfiguration) {
            var inValue = new SetDoorScheduleConfigurationRequest();
            inValue.DoorScheduleConfiguration = DoorScheduleConfiguration;
            SetDoorScheduleConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).SetDoorScheduleConfiguration(inValue);
            return retVal.Token;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<SetDoorScheduleConfigurationResponse> TelvonexDoorControlPort.SetDoorScheduleConfigurationAsync(SetDoorScheduleConfigurationRequest request) {
            return base.Channel.SetDoorScheduleConfigurationAsync(request);
        }
        
        public Task<SetDoorScheduleConfigurationResponse> SetDoorScheduleConfigurationAsync(DoorScheduleConfiguration[] DoorScheduleConfiguration) {
            var inValue = new SetDoorScheduleConfigurationRequest();
            inValue.DoorScheduleConfiguration = DoorScheduleConfiguration;
            return ((TelvonexDoorControlPort)(this)).SetDoorScheduleConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorScheduleConfigurationListResponse TelvonexDoorControlPort.GetDoorScheduleConfigurationList(GetDoorScheduleConfigurationListRequest request) {
            return base.Channel.GetDoorScheduleConfigurationList(request);
        }
        
        public string GetDoorScheduleConfigurationList(int Limit, string StartReference, out DoorScheduleConfiguration[] DoorScheduleConfiguration) {
            var inValue = new GetDoorScheduleConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorScheduleConfigurationListResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorScheduleConfigurationList(inValue);
            DoorScheduleConfiguration = retVal.DoorScheduleConfiguration;
            return retVal.NextStartReference;
        }
        
        public Task<GetDoorScheduleConfigurationListResponse> GetDoorScheduleConfigurationListAsync(GetDoorScheduleConfigurationListRequest request) {
            return base.Channel.GetDoorScheduleConfigurationListAsync(request);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorScheduleConfigurationResponse TelvonexDoorControlPort.GetDoorScheduleConfiguration(GetDoorScheduleConfigurationRequest request) {
            return base.Channel.GetDoorScheduleConfiguration(request);
        }
        
        public DoorScheduleConfiguration[] GetDoorScheduleConfiguration(string[] Token) {
            var inValue = new GetDoorScheduleConfigurationRequest();
            inValue.Token = Token;
            GetDoorScheduleConfigurationResponse retVal = ((TelvonexDoorControlPort)(this)).GetDoorScheduleConfiguration(inValue);
            return retVal.DoorScheduleConfiguration;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetDoorScheduleConfigurationResponse> TelvonexDoorControlPort.GetDoorScheduleConfigurationAsync(GetDoorScheduleConfigurationRequest request) {
            return base.Channel.GetDoorScheduleConfigurationAsync(request);
        }
        
        public Task<GetDoorScheduleConfigurationResponse> GetDoorScheduleConfigurationAsync(string[] Token) {
            var inValue = new GetDoorScheduleConfigurationRequest();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).GetDoorScheduleConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemoveDoorScheduleConfigurationResponse TelvonexDoorControlPort.RemoveDoorScheduleConfiguration(RemoveDoorScheduleConfigurationRequest request) {
            return base.Channel.RemoveDoorScheduleConfiguration(request);
        }
        
        public void RemoveDoorScheduleConfiguration(string[] Token) {
            var inValue = new RemoveDoorScheduleConfigurationRequest();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemoveDoorScheduleConfiguration(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<RemoveDoorScheduleConfigurationResponse> TelvonexDoorControlPort.RemoveDoorScheduleConfigurationAsync(RemoveDoorScheduleConfigurationRequest request) {
            return base.Channel.RemoveDoorScheduleConfigurationAsync(request);
        }
        
        public Task<RemoveDoorScheduleConfigurationResponse> RemoveDoorScheduleConfigurationAsync(string[] Token) {
            var inValue = new RemoveDoorScheduleConfigurationRequest();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).RemoveDoorScheduleConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AccessDoorWithoutUnlockResponse TelvonexDoorControlPort.AccessDoorWithoutUnlock(AccessDoorWithoutUnlockRequest request) {
            return base.Channel.AccessDoorWithoutUnlock(request);
        }
        
        public void AccessDoorWithoutUnlock(string Token, bool UseExtendedTime, string AccessTime, string OpenTooLongTime, string PreAlarmTime, AccessDoorWithoutUnlockExtension Extension) {
            var inValue = new AccessDoorWithoutUnlockRequest();
            inValue.Token = Token;
            inValue.UseExtendedTime = UseExtendedTime;
            inValue.AccessTime = AccessTime;
            inValue.OpenTooLongTime = OpenTooLongTime;
            inValue.PreAlarmTime = PreAlarmTime;
            inValue.Extension = Extension;
            ((TelvonexDoorControlPort)(this)).AccessDoorWithoutUnlock(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AccessDoorWithoutUnlockResponse> TelvonexDoorControlPort.AccessDoorWithoutUnlockAsync(AccessDoorWithoutUnlockRequest request) {
            return base.Channel.AccessDoorWithoutUnlockAsync(request);
        }
        
        public Task<AccessDoorWithoutUnlockResponse> AccessDoorWithoutUnlockAsync(string Token, bool UseExtendedTime, string AccessTime, string OpenTooLongTime, string PreAlarmTime, AccessDoorWithoutUnlockExtension Extension) {
            var inValue = new AccessDoorWithoutUnlockRequest();
            inValue.Token = Token;
            inValue.UseExtendedTime = UseExtendedTime;
            inValue.AccessTime = AccessTime;
            inValue.OpenTooLongTime = OpenTooLongTime;
            inValue.PreAlarmTime = PreAlarmTime;
            inValue.Extension = Extension;
            return ((TelvonexDoorControlPort)(this)).AccessDoorWithoutUnlockAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SetDoorResponse1 TelvonexDoorControlPort.SetDoor(SetDoorRequest1 request) {
            return base.Channel.SetDoor(request);
        }
        
        public string[] SetDoor(Door1[] Door) {
            var inValue = new SetDoorRequest1();
            inValue.Door = Door;
            SetDoorResponse1 retVal = ((TelvonexDoorControlPort)(this)).SetDoor(inValue);
            return retVal.Token;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<SetDoorResponse1> TelvonexDoorControlPort.SetDoorAsync(SetDoorRequest1 request) {
            return base.Channel.SetDoorAsync(request);
        }
        
        public Task<SetDoorResponse1> SetDoorAsync(Door1[] Door) {
            var inValue = new SetDoorRequest1();
            inValue.Door = Door;
            return ((TelvonexDoorControlPort)(this)).SetDoorAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorListResponse1 TelvonexDoorControlPort.GetDoorList(GetDoorListRequest1 request) {
            return base.Channel.GetDoorList(request);
        }
        
        public string GetDoorList(int Limit, string StartReference, out Door1[] Door) {
            var inValue = new GetDoorListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetDoorListResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetDoorList(inValue);
            Door = retVal.Door;
            return retVal.NextStartReference;
        }
        
        public Task<GetDoorListResponse1> GetDoorListAsync(GetDoorListRequest1 request) {
            return base.Channel.GetDoorListAsync(request);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorResponse1 TelvonexDoorControlPort.GetDoor(GetDoorRequest1 request) {
            return base.Channel.GetDoor(request);
        }
        
        public Door1[] GetDoor(string[] Token) {
            var inValue = new GetDoorRequest1();
            inValue.Token = Token;
            GetDoorResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetDoor(inValue);
            return retVal.Door;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetDoorResponse1> TelvonexDoorControlPort.GetDoorAsync(GetDoorRequest1 request) {
            return base.Channel.GetDoorAsync(request);
        }
        
        public Task<GetDoorResponse1> GetDoorAsync(string[] Token) {
            var inValue = new GetDoorRequest1();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).GetDoorAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemoveDoorResponse1 TelvonexDoorControlPort.RemoveDoor(RemoveDoorRequest1 request) {
            return base.Channel.RemoveDoor(request);
        }
        
        public void RemoveDoor(string[] Token) {
            var inValue = new RemoveDoorRequest1();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemoveDoor(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<RemoveDoorResponse1> TelvonexDoorControlPort.RemoveDoorAsync(RemoveDoorRequest1 request) {
            return base.Channel.RemoveDoorAsync(request);
        }
        
        public Task<RemoveDoorResponse1> RemoveDoorAsync(string[] Token) {
            var inValue = new RemoveDoorRequest1();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).RemoveDoorAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDoorPriorityStateResponse1 TelvonexDoorControlPort.GetDoorPriorityState(GetDoorPriorityStateRequest1 request) {
            return base.Channel.GetDoorPriorityState(request);
        }
        
        public DoorPriorityAction1[] GetDoorPriorityState(string Token) {
            var inValue = new GetDoorPriorityStateRequest1();
            inValue.Token = Token;
            GetDoorPriorityStateResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetDoorPriorityState(inValue);
            return retVal.DoorPriorityAction;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetDoorPriorityStateResponse1> TelvonexDoorControlPort.GetDoorPriorityStateAsync(GetDoorPriorityStateRequest1 request) {
            return base.Channel.GetDoorPriorityStateAsync(request);
        }
        
        public Task<GetDoorPriorityStateResponse1> GetDoorPriorityStateAsync(string Token) {
            var inValue = new GetDoorPriorityStateRequest1();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).GetDoorPriorityStateAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SetPriorityConfigurationResponse1 TelvonexDoorControlPort.SetPriorityConfiguration(SetPriorityConfigurationRequest1 request) {
            return base.Channel.SetPriorityConfiguration(request);
        }
        
        public string[] SetPriorityConfiguration(PriorityConfiguration1[] PriorityConfiguration) {
            var inValue = new SetPriorityConfigurationRequest1();
            inValue.PriorityConfiguration = PriorityConfiguration;
            SetPriorityConfigurationResponse1 retVal = ((TelvonexDoorControlPort)(this)).SetPriorityConfiguration(inValue);
            return retVal.Token;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<SetPriorityConfigurationResponse1> TelvonexDoorControlPort.SetPriorityConfigurationAsync(SetPriorityConfigurationRequest1 request) {
            return base.Channel.SetPriorityConfigurationAsync(request);
        }
        
        public Task<SetPriorityConfigurationResponse1> SetPriorityConfigurationAsync(PriorityConfiguration1[] PriorityConfiguration) {
            var inValue = new SetPriorityConfigurationRequest1();
            inValue.PriorityConfiguration = PriorityConfiguration;
            return ((TelvonexDoorControlPort)(this)).SetPriorityConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetPriorityConfigurationListResponse1 TelvonexDoorControlPort.GetPriorityConfigurationList(GetPriorityConfigurationListRequest1 request) {
            return base.Channel.GetPriorityConfigurationList(request);
        }
        
        public string GetPriorityConfigurationList(int Limit, string StartReference, out PriorityConfiguration1[] PriorityConfiguration) {
            var inValue = new GetPriorityConfigurationListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetPriorityConfigurationListResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetPriorityConfigurationList(inValue);
            PriorityConfiguration = retVal.PriorityConfiguration;
            return retVal.NextStartReference;
        }
        
        public Task<GetPriorityConfigurationListResponse1> GetPriorityConfigurationListAsync(GetPriorityConfigurationListRequest1 request) {
            return base.Channel.GetPriorityConfigurationListAsync(request);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetPriorityConfigurationResponse1 TelvonexDoorControlPort.GetPriorityConfiguration(GetPriorityConfigurationRequest1 request) {
            return base.Channel.GetPriorityConfiguration(request);
        }
        
        public PriorityConfiguration1[] GetPriorityConfiguration(string[] Token) {
            var inValue = new GetPriorityConfigurationRequest1();
            inValue.Token = Token;
            GetPriorityConfigurationResponse1 retVal = ((TelvonexDoorControlPort)(this)).GetPriorityConfiguration(inValue);
            return retVal.PriorityConfiguration;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetPriorityConfigurationResponse1> TelvonexDoorControlPort.GetPriorityConfigurationAsync(GetPriorityConfigurationRequest1 request) {
            return base.Channel.GetPriorityConfigurationAsync(request);
        }
        
        public Task<GetPriorityConfigurationResponse1> GetPriorityConfigurationAsync(string[] Token) {
            var inValue = new GetPriorityConfigurationRequest1();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).GetPriorityConfigurationAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemovePriorityConfigurationResponse1 TelvonexDoorControlPort.RemovePriorityConfiguration(RemovePriorityConfigurationRequest1 request) {
            return base.Channel.RemovePriorityConfiguration(request);
        }
        
        public void RemovePriorityConfiguration(string[] Token) {
            var inValue = new RemovePriorityConfigurationRequest1();
            inValue.Token = Token;
            ((TelvonexDoorControlPort)(this)).RemovePriorityConfiguration(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<RemovePriorityConfigurationResponse1> TelvonexDoorControlPort.RemovePriorityConfigurationAsync(RemovePriorityConfigurationRequest1 request) {
            return base.Channel.RemovePriorityConfigurationAsync(request);
        }
        
        public Task<RemovePriorityConfigurationResponse1> RemovePriorityConfigurationAsync(string[] Token) {
            var inValue = new RemovePriorityConfigurationRequest1();
            inValue.Token = Token;
            return ((TelvonexDoorControlPort)(this)).RemovePriorityConfigurationAsync(inValue);
        }
        
        public void ReleaseDoor(string Token, string PriorityLevel, ReleaseDoorExtension1 Extension) {
            base.Channel.ReleaseDoor(Token, PriorityLevel, Extension);
        }
        
        public Task ReleaseDoorAsync(string Token, string PriorityLevel, ReleaseDoorExtension1 Extension) {
            return base.Channel.ReleaseDoorAsync(Token, PriorityLevel, Extension);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRemoteDoorTokensResponse TelvonexDoorControlPort.GetRemoteDoorTokens(GetRemoteDoorTokensRequest request) {
            return base.Channel.GetRemoteDoorTokens(request);
        }
        
        public Task<GetRemoteDoorTokensResponse> GetRemoteDoorTokensAsync(GetRemoteDoorTokensRequest request) {
            return base.Channel.GetRemoteDoorTokensAsync(request);
        }

        public virtual Task OpenAsync() {
            return Task.Factory.FromAsync(((ICommunicationObject)(this)).BeginOpen(null, null), new Action<IAsyncResult>(((ICommunicationObject)(this)).EndOpen));
        }

        public virtual Task CloseAsync() {
            return Task.Factory.FromAsync(((ICommunicationObject)(this)).BeginClose(null, null), new Action<IAsyncResult>(((ICommunicationObject)(this)).EndClose));
        }
    }
}
