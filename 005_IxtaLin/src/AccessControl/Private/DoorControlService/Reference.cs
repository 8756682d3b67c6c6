namespace IxtaLin.AccessControl.Private.DoorControlService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorFaultState {
        
        Unknown,
        
        NotInFault,
        
        FaultDetected,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorAlarmState {
        
        Normal,
        
        DoorForcedOpen,
        
        DoorOpenTooLong,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorTamperState {
        
        Unknown,
        
        NotInTamper,
        
        TamperDetected,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorMode {
        
        Unknown,
        
        Locked,
        
        Unlocked,
        
        Accessed,
        
        Blocked,
        
        LockedDown,
        
        LockedOpen,
        
        DoubleLocked,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum DoorPhysicalState {
        
        Unknown,
        
        Open,
        
        Closed,
        
        Fault,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public enum LockPhysicalState {
        
        Unknown,
        
        Locked,
        
        Unlocked,
        
        Fault,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/doorcontrol/wsdl", ConfigurationName="IxtaLin.AccessControl.Private.DoorControlService.DoorControlPort")]
    [System.ServiceModel.XmlSerializerFormatAttribute()]
    internal interface DoorControlPort {
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetServiceCapabilities", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Capabilities")]
        ServiceCapabilities GetServiceCapabilities();

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoorInfoList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetDoorInfoListResponse GetDoorInfoList(GetDoorInfoListRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoorInfo", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorInfo")]
        GetDoorInfoResponse GetDoorInfo(GetDoorInfoRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoorState", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorState")]
        DoorState GetDoorState(string Token);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/AccessDoor", ReplyAction="*")]
        AccessDoorResponse AccessDoor(AccessDoorRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/LockDoor", ReplyAction="*")]
        void LockDoor(string Token, string PriorityLevel, LockDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/UnlockDoor", ReplyAction="*")]
        void UnlockDoor(string Token, string PriorityLevel, UnlockDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/BlockDoor", ReplyAction="*")]
        void BlockDoor(string Token, string PriorityLevel, BlockDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/LockDownDoor", ReplyAction="*")]
        void LockDownDoor(string Token, string PriorityLevel, LockDownDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/LockDownReleaseDoor", ReplyAction="*")]
        void LockDownReleaseDoor(string Token, string PriorityLevel, LockDownReleaseDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/LockOpenDoor", ReplyAction="*")]
        void LockOpenDoor(string Token, string PriorityLevel, LockOpenDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/LockOpenReleaseDoor", ReplyAction="*")]
        void LockOpenReleaseDoor(string Token, string PriorityLevel, LockOpenReleaseDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/DoubleLockDoor", ReplyAction="*")]
        void DoubleLockDoor(string Token, string PriorityLevel, DoubleLockDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/ReleaseDoor", ReplyAction="*")]
        void ReleaseDoor(string Token, string PriorityLevel, ReleaseDoorExtension Extension);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/SetDoor", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorResponse SetDoor(SetDoorRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoorList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetDoorListResponse GetDoorList(GetDoorListRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoor", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Door")]
        GetDoorResponse GetDoor(GetDoorRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/RemoveDoor", ReplyAction="*")]
        RemoveDoorResponse RemoveDoor(RemoveDoorRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetDoorPriorityState", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorPriorityAction")]
        GetDoorPriorityStateResponse GetDoorPriorityState(GetDoorPriorityStateRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/SetPriorityConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetPriorityConfigurationResponse SetPriorityConfiguration(SetPriorityConfigurationRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetPriorityConfigurationList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetPriorityConfigurationListResponse GetPriorityConfigurationList(GetPriorityConfigurationListRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/GetPriorityConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PriorityConfiguration")]
        GetPriorityConfigurationResponse GetPriorityConfiguration(GetPriorityConfigurationRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/doorcontrol/wsdl/RemovePriorityConfiguration", ReplyAction="*")]
        RemovePriorityConfigurationResponse RemovePriorityConfiguration(RemovePriorityConfigurationRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", ConfigurationName="IxtaLin.AccessControl.Private.DoorControlService.TelvonexDoorControlPort")]
    [System.ServiceModel.XmlSerializerFormatAttribute()]
    internal interface TelvonexDoorControlPort {
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfigurationList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetDoorConfigurationListResponse GetDoorConfigurationList(GetDoorConfigurationListRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorConfiguration")]
        GetDoorConfigurationResponse GetDoorConfiguration(GetDoorConfigurationRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoorConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorConfigurationResponse SetDoorConfiguration(SetDoorConfigurationRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoorConfiguration", ReplyAction="*")]
        RemoveDoorConfigurationResponse RemoveDoorConfiguration(RemoveDoorConfigurationRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorConfigurationInfo", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ConfigurationInfo")]
        GetDoorConfigurationInfoResponse GetDoorConfigurationInfo(GetDoorConfigurationInfoRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoorScheduleConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorScheduleConfigurationResponse SetDoorScheduleConfiguration(SetDoorScheduleConfigurationRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorScheduleConfigurationList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetDoorScheduleConfigurationListResponse GetDoorScheduleConfigurationList(GetDoorScheduleConfigurationListRequest request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorScheduleConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorScheduleConfiguration")]
        GetDoorScheduleConfigurationResponse GetDoorScheduleConfiguration(GetDoorScheduleConfigurationRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoorScheduleConfiguration", ReplyAction="*")]
        RemoveDoorScheduleConfigurationResponse RemoveDoorScheduleConfiguration(RemoveDoorScheduleConfigurationRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/AccessDoorWithoutUnlock", ReplyAction="*")]
        AccessDoorWithoutUnlockResponse AccessDoorWithoutUnlock(AccessDoorWithoutUnlockRequest request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetDoor", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetDoorResponse1 SetDoor(SetDoorRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetDoorListResponse1 GetDoorList(GetDoorListRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoor", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Door")]
        GetDoorResponse1 GetDoor(GetDoorRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemoveDoor", ReplyAction="*")]
        RemoveDoorResponse1 RemoveDoor(RemoveDoorRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetDoorPriorityState", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DoorPriorityAction")]
        GetDoorPriorityStateResponse1 GetDoorPriorityState(GetDoorPriorityStateRequest1 request);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/SetPriorityConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetPriorityConfigurationResponse1 SetPriorityConfiguration(SetPriorityConfigurationRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetPriorityConfigurationList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetPriorityConfigurationListResponse1 GetPriorityConfigurationList(GetPriorityConfigurationListRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetPriorityConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PriorityConfiguration")]
        GetPriorityConfigurationResponse1 GetPriorityConfiguration(GetPriorityConfigurationRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/RemovePriorityConfiguration", ReplyAction="*")]
        RemovePriorityConfigurationResponse1 RemovePriorityConfiguration(RemovePriorityConfigurationRequest1 request);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/ReleaseDoor", ReplyAction="*")]
        void ReleaseDoor(string Token, string PriorityLevel, ReleaseDoorExtension1 Extension);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/DoorControl/GetRemoteDoorTokens", ReplyAction="*")]
        void GetRemoteDoorTokens(ref string Token);
    }
}
