#pragma warning disable 1591

namespace IxtaLin.AccessControl.Services.ConnectionService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/connection", ConfigurationName="IxtaLin.AccessControl.Services.ConnectionService.ConnectionPort")]
    internal interface ConnectionPort {
        
        // CODEGEN: Generating message contract since the operation GetPeerList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/GetPeerList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetPeerListResponse GetPeerList(GetPeerListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/GetPeerList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPeerListResponse> GetPeerListAsync(GetPeerListRequest request);
        
        // CODEGEN: Generating message contract since the operation AddPeers is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/AddPeers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddPeersResponse AddPeers(AddPeersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/AddPeers", ReplyAction="*")]
        System.Threading.Tasks.Task<AddPeersResponse> AddPeersAsync(AddPeersRequest request);
        
        // CODEGEN: Generating message contract since the operation RemovePeers is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/RemovePeers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemovePeersResponse RemovePeers(RemovePeersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/RemovePeers", ReplyAction="*")]
        System.Threading.Tasks.Task<RemovePeersResponse> RemovePeersAsync(RemovePeersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/SetStandAloneMode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetStandAloneMode(bool StandAlone);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/SetStandAloneMode", ReplyAction="*")]
        System.Threading.Tasks.Task SetStandAloneModeAsync(bool StandAlone);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/GetStandAloneMode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="StandAlone")]
        bool GetStandAloneMode();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/GetStandAloneMode", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="StandAlone")]
        System.Threading.Tasks.Task<bool> GetStandAloneModeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/LeaveNetwork", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void LeaveNetwork();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/connection/LeaveNetwork", ReplyAction="*")]
        System.Threading.Tasks.Task LeaveNetworkAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/connection")]
    public enum PeerConnectionState {
        
        Disconnected,
        
        PairingFailed,
        
        Connected,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/connection")]
    public enum PeerTrustState {
        
        NotInPeerNetwork,
        
        AddingToPeerNetwork,
        
        InitialSyncWithPeerNetwork,
        
        InPeerNetwork,
        
        RemovingFromPeerNetwork,
    }
}

#pragma warning restore 1591
