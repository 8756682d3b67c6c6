#pragma warning disable 1591

namespace IxtaLin.AccessControl.Services.DoorControlService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", ConfigurationName="IxtaLin.AccessControl.Services.DoorControlService.TelvonexDoorControlPort")]
    internal interface TelvonexDoorControlPort {
        
        // CODEGEN: Generating message contract since the operation GetDoorConfigurationList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfigurationList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetDoorConfigurationListResponse GetDoorConfigurationList(GetDoorConfigurationListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfigurationList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorConfigurationListResponse> GetDoorConfigurationListAsync(GetDoorConfigurationListRequest request);
        
        // CODEGEN: Generating message contract since the operation GetDoorConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorConfiguration")]
        GetDoorConfigurationResponse GetDoorConfiguration(GetDoorConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorConfigurationResponse> GetDoorConfigurationAsync(GetDoorConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation SetDoorConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoorConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorConfigurationResponse SetDoorConfiguration(SetDoorConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoorConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<SetDoorConfigurationResponse> SetDoorConfigurationAsync(SetDoorConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation RemoveDoorConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoorConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveDoorConfigurationResponse RemoveDoorConfiguration(RemoveDoorConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoorConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveDoorConfigurationResponse> RemoveDoorConfigurationAsync(RemoveDoorConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation GetDoorConfigurationInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfigurationInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ConfigurationInfo")]
        GetDoorConfigurationInfoResponse GetDoorConfigurationInfo(GetDoorConfigurationInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfigurationInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorConfigurationInfoResponse> GetDoorConfigurationInfoAsync(GetDoorConfigurationInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation SetDoorScheduleConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoorScheduleConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorScheduleConfigurationResponse SetDoorScheduleConfiguration(SetDoorScheduleConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoorScheduleConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<SetDoorScheduleConfigurationResponse> SetDoorScheduleConfigurationAsync(SetDoorScheduleConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation GetDoorScheduleConfigurationList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorScheduleConfigurationList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetDoorScheduleConfigurationListResponse GetDoorScheduleConfigurationList(GetDoorScheduleConfigurationListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorScheduleConfigurationList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorScheduleConfigurationListResponse> GetDoorScheduleConfigurationListAsync(GetDoorScheduleConfigurationListRequest request);
        
        // CODEGEN: Generating message contract since the operation GetDoorScheduleConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorScheduleConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorScheduleConfiguration")]
        GetDoorScheduleConfigurationResponse GetDoorScheduleConfiguration(GetDoorScheduleConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorScheduleConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorScheduleConfigurationResponse> GetDoorScheduleConfigurationAsync(GetDoorScheduleConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation RemoveDoorScheduleConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoorScheduleConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveDoorScheduleConfigurationResponse RemoveDoorScheduleConfiguration(RemoveDoorScheduleConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoorScheduleConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveDoorScheduleConfigurationResponse> RemoveDoorScheduleConfigurationAsync(RemoveDoorScheduleConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation AccessDoorWithoutUnlock is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/AccessDoorWithoutUnlock", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        AccessDoorWithoutUnlockResponse AccessDoorWithoutUnlock(AccessDoorWithoutUnlockRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/AccessDoorWithoutUnlock", ReplyAction="*")]
        System.Threading.Tasks.Task<AccessDoorWithoutUnlockResponse> AccessDoorWithoutUnlockAsync(AccessDoorWithoutUnlockRequest request);
        
        // CODEGEN: Generating message contract since the operation SetDoor is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorResponse1 SetDoor(SetDoorRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoor", ReplyAction="*")]
        System.Threading.Tasks.Task<SetDoorResponse1> SetDoorAsync(SetDoorRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetDoorList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetDoorListResponse1 GetDoorList(GetDoorListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorListResponse1> GetDoorListAsync(GetDoorListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetDoor is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Door")]
        GetDoorResponse1 GetDoor(GetDoorRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoor", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorResponse1> GetDoorAsync(GetDoorRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveDoor is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveDoorResponse1 RemoveDoor(RemoveDoorRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoor", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveDoorResponse1> RemoveDoorAsync(RemoveDoorRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetDoorPriorityState is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorPriorityState", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorPriorityAction")]
        GetDoorPriorityStateResponse1 GetDoorPriorityState(GetDoorPriorityStateRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorPriorityState", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDoorPriorityStateResponse1> GetDoorPriorityStateAsync(GetDoorPriorityStateRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetPriorityConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetPriorityConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetPriorityConfigurationResponse1 SetPriorityConfiguration(SetPriorityConfigurationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetPriorityConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<SetPriorityConfigurationResponse1> SetPriorityConfigurationAsync(SetPriorityConfigurationRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetPriorityConfigurationList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetPriorityConfigurationList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetPriorityConfigurationListResponse1 GetPriorityConfigurationList(GetPriorityConfigurationListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetPriorityConfigurationList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPriorityConfigurationListResponse1> GetPriorityConfigurationListAsync(GetPriorityConfigurationListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetPriorityConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetPriorityConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PriorityConfiguration")]
        GetPriorityConfigurationResponse1 GetPriorityConfiguration(GetPriorityConfigurationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetPriorityConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPriorityConfigurationResponse1> GetPriorityConfigurationAsync(GetPriorityConfigurationRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemovePriorityConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemovePriorityConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemovePriorityConfigurationResponse1 RemovePriorityConfiguration(RemovePriorityConfigurationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemovePriorityConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<RemovePriorityConfigurationResponse1> RemovePriorityConfigurationAsync(RemovePriorityConfigurationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/ReleaseDoor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        void ReleaseDoor(string Token, string PriorityLevel, ReleaseDoorExtension1 Extension);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/ReleaseDoor", ReplyAction="*")]
        System.Threading.Tasks.Task ReleaseDoorAsync(string Token, string PriorityLevel, ReleaseDoorExtension1 Extension);
        
        // CODEGEN: Generating message contract since the operation GetRemoteDoorTokens is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetRemoteDoorTokens", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        GetRemoteDoorTokensResponse GetRemoteDoorTokens(GetRemoteDoorTokensRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetRemoteDoorTokens", ReplyAction="*")]
        System.Threading.Tasks.Task<GetRemoteDoorTokensResponse> GetRemoteDoorTokensAsync(GetRemoteDoorTokensRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorActionType {
        
        NoAction,
        
        Release,
        
        LockDownRelease,
        
        LockOpenRelease,
        
        Lock,
        
        Unlock,
        
        Access,
        
        Block,
        
        LockDown,
        
        LockOpen,
        
        DoubleLock,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="DoorActionType", Namespace="http://www.telvonex.com/branenor/ws/DoorControl")]
    public enum DoorActionType1 {
        
        NoAction,
        
        Release,
        
        LockDownRelease,
        
        LockOpenRelease,
        
        Lock,
        
        Unlock,
        
        Access,
        
        Block,
        
        LockDown,
        
        LockOpen,
        
        DoubleLock,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorAlarmState {
        
        Normal,
        
        DoorForcedOpen,
        
        DoorOpenTooLong,
    }
}

#pragma warning restore 1591
