namespace IxtaLin.AccessControl.Services.AccessControlService {
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", ConfigurationName="IxtaLin.AccessControl.Services.AccessControlService.PACSTelvonexP" +
        "ort")]
    internal interface PACSTelvonexPort {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerConfigurationList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessControllerConfigurationListResponse GetAccessControllerConfigurationList(GetAccessControllerConfigurationListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerConfigurationList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessControllerConfigurationListResponse> GetAccessControllerConfigurationListAsync(GetAccessControllerConfigurationListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerConfiguration", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessControllerConfiguration")]
        GetAccessControllerConfigurationResponse GetAccessControllerConfiguration(GetAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessControllerConfigurationResponse> GetAccessControllerConfigurationAsync(GetAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessControllerConfiguration", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessControllerConfigurationResponse SetAccessControllerConfiguration(SetAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessControllerConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<SetAccessControllerConfigurationResponse> SetAccessControllerConfigurationAsync(SetAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessControllerConfiguration", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveAccessControllerConfigurationResponse RemoveAccessControllerConfiguration(RemoveAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessControllerConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveAccessControllerConfigurationResponse> RemoveAccessControllerConfigurationAsync(RemoveAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialStatistics", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CredentialStatistics")]
        CredentialStatistics GetCredentialStatistics();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialStatistics", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CredentialStatistics")]
        System.Threading.Tasks.Task<CredentialStatistics> GetCredentialStatisticsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetMasterDBState", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMasterDBStateResponse GetMasterDBState(GetMasterDBStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetMasterDBState", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMasterDBStateResponse> GetMasterDBStateAsync(GetMasterDBStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/ReOpenMasterDB", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void ReOpenMasterDB(bool Delete, string Path, string EncryptionKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/ReOpenMasterDB", ReplyAction="*")]
        System.Threading.Tasks.Task ReOpenMasterDBAsync(bool Delete, string Path, string EncryptionKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerInfoList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessControllerInfoListResponse1 GetAccessControllerInfoList(GetAccessControllerInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerInfoList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessControllerInfoListResponse1> GetAccessControllerInfoListAsync(GetAccessControllerInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerInfo", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessControllerInfo")]
        GetAccessControllerInfoResponse1 GetAccessControllerInfo(GetAccessControllerInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessControllerInfoResponse1> GetAccessControllerInfoAsync(GetAccessControllerInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessControllerListResponse1 GetAccessControllerList(GetAccessControllerListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessControllerListResponse1> GetAccessControllerListAsync(GetAccessControllerListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessController", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessController")]
        GetAccessControllerResponse1 GetAccessController(GetAccessControllerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessController", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessControllerResponse1> GetAccessControllerAsync(GetAccessControllerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessController", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessControllerResponse1 SetAccessController(SetAccessControllerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessController", ReplyAction="*")]
        System.Threading.Tasks.Task<SetAccessControllerResponse1> SetAccessControllerAsync(SetAccessControllerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessController", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveAccessControllerResponse1 RemoveAccessController(RemoveAccessControllerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessController", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveAccessControllerResponse1> RemoveAccessControllerAsync(RemoveAccessControllerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetStandardAttributeList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Attribute")]
        GetStandardAttributeListResponse1 GetStandardAttributeList(GetStandardAttributeListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetStandardAttributeList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetStandardAttributeListResponse1> GetStandardAttributeListAsync(GetStandardAttributeListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetVendorAttributeList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Attribute")]
        GetVendorAttributeListResponse1 GetVendorAttributeList(GetVendorAttributeListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetVendorAttributeList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetVendorAttributeListResponse1> GetVendorAttributeListAsync(GetVendorAttributeListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/VerifyRequest", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        VerifyRequestResponse1 VerifyRequest(VerifyRequestRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/VerifyRequest", ReplyAction="*")]
        System.Threading.Tasks.Task<VerifyRequestResponse1> VerifyRequestAsync(VerifyRequestRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RequestAccess", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RequestAccessResponse1 RequestAccess(RequestAccessRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RequestAccess", ReplyAction="*")]
        System.Threading.Tasks.Task<RequestAccessResponse1> RequestAccessAsync(RequestAccessRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialInfoList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCredentialInfoListResponse1 GetCredentialInfoList(GetCredentialInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialInfoList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetCredentialInfoListResponse1> GetCredentialInfoListAsync(GetCredentialInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialInfo", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CredentialInfo")]
        GetCredentialInfoResponse1 GetCredentialInfo(GetCredentialInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetCredentialInfoResponse1> GetCredentialInfoAsync(GetCredentialInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/EnableCredential", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void EnableCredential(string Token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/EnableCredential", ReplyAction="*")]
        System.Threading.Tasks.Task EnableCredentialAsync(string Token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/DisableCredential", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void DisableCredential(string Token, CredentialStatusEnum1 Status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/DisableCredential", ReplyAction="*")]
        System.Threading.Tasks.Task DisableCredentialAsync(string Token, CredentialStatusEnum1 Status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCredentialListResponse1 GetCredentialList(GetCredentialListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetCredentialListResponse1> GetCredentialListAsync(GetCredentialListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredential", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Credential")]
        GetCredentialResponse1 GetCredential(GetCredentialRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredential", ReplyAction="*")]
        System.Threading.Tasks.Task<GetCredentialResponse1> GetCredentialAsync(GetCredentialRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetCredential", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetCredentialResponse1 SetCredential(SetCredentialRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetCredential", ReplyAction="*")]
        System.Threading.Tasks.Task<SetCredentialResponse1> SetCredentialAsync(SetCredentialRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveCredential", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveCredentialResponse1 RemoveCredential(RemoveCredentialRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveCredential", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveCredentialResponse1> RemoveCredentialAsync(RemoveCredentialRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileInfoList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessProfileInfoListResponse1 GetAccessProfileInfoList(GetAccessProfileInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileInfoList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessProfileInfoListResponse1> GetAccessProfileInfoListAsync(GetAccessProfileInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileInfo", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessProfileInfo")]
        GetAccessProfileInfoResponse1 GetAccessProfileInfo(GetAccessProfileInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessProfileInfoResponse1> GetAccessProfileInfoAsync(GetAccessProfileInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessProfileListResponse1 GetAccessProfileList(GetAccessProfileListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessProfileListResponse1> GetAccessProfileListAsync(GetAccessProfileListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessProfile")]
        GetAccessProfileResponse1 GetAccessProfile(GetAccessProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfile", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessProfileResponse1> GetAccessProfileAsync(GetAccessProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessProfile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessProfileResponse1 SetAccessProfile(SetAccessProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessProfile", ReplyAction="*")]
        System.Threading.Tasks.Task<SetAccessProfileResponse1> SetAccessProfileAsync(SetAccessProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessProfile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveAccessProfileResponse1 RemoveAccessProfile(RemoveAccessProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessProfile", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveAccessProfileResponse1> RemoveAccessProfileAsync(RemoveAccessProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileInfoList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAuthenticationProfileInfoListResponse1 GetAuthenticationProfileInfoList(GetAuthenticationProfileInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileInfoList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAuthenticationProfileInfoListResponse1> GetAuthenticationProfileInfoListAsync(GetAuthenticationProfileInfoListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileInfo", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AuthenticationProfileInfo")]
        GetAuthenticationProfileInfoResponse1 GetAuthenticationProfileInfo(GetAuthenticationProfileInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAuthenticationProfileInfoResponse1> GetAuthenticationProfileInfoAsync(GetAuthenticationProfileInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAuthenticationProfileListResponse1 GetAuthenticationProfileList(GetAuthenticationProfileListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAuthenticationProfileListResponse1> GetAuthenticationProfileListAsync(GetAuthenticationProfileListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AuthenticationProfile")]
        GetAuthenticationProfileResponse1 GetAuthenticationProfile(GetAuthenticationProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfile", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAuthenticationProfileResponse1> GetAuthenticationProfileAsync(GetAuthenticationProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAuthenticationProfile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAuthenticationProfileResponse1 SetAuthenticationProfile(SetAuthenticationProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAuthenticationProfile", ReplyAction="*")]
        System.Threading.Tasks.Task<SetAuthenticationProfileResponse1> SetAuthenticationProfileAsync(SetAuthenticationProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAuthenticationProfile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveAuthenticationProfileResponse1 RemoveAuthenticationProfile(RemoveAuthenticationProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAuthenticationProfile", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveAuthenticationProfileResponse1> RemoveAuthenticationProfileAsync(RemoveAuthenticationProfileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetIdMatchOperators", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="IdMatchOperator")]
        GetIdMatchOperatorsResponse1 GetIdMatchOperators(GetIdMatchOperatorsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetIdMatchOperators", ReplyAction="*")]
        System.Threading.Tasks.Task<GetIdMatchOperatorsResponse1> GetIdMatchOperatorsAsync(GetIdMatchOperatorsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetRuleOperators", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RuleOperator")]
        GetRuleOperatorsResponse1 GetRuleOperators(GetRuleOperatorsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetRuleOperators", ReplyAction="*")]
        System.Threading.Tasks.Task<GetRuleOperatorsResponse1> GetRuleOperatorsAsync(GetRuleOperatorsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessPointList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessPointListResponse1 GetAccessPointList(GetAccessPointListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessPointList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessPointListResponse1> GetAccessPointListAsync(GetAccessPointListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessPoint", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessPoint")]
        GetAccessPointResponse1 GetAccessPoint(GetAccessPointRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessPoint", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAccessPointResponse1> GetAccessPointAsync(GetAccessPointRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessPoint", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessPointResponse1 SetAccessPoint(SetAccessPointRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessPoint", ReplyAction="*")]
        System.Threading.Tasks.Task<SetAccessPointResponse1> SetAccessPointAsync(SetAccessPointRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessPoint", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveAccessPointResponse1 RemoveAccessPoint(RemoveAccessPointRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessPoint", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveAccessPointResponse1> RemoveAccessPointAsync(RemoveAccessPointRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveArea", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveAreaResponse1 RemoveArea(RemoveAreaRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveArea", ReplyAction="*")]
        System.Threading.Tasks.Task<RemoveAreaResponse1> RemoveAreaAsync(RemoveAreaRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetArea", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAreaResponse1 SetArea(SetAreaRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetArea", ReplyAction="*")]
        System.Threading.Tasks.Task<SetAreaResponse1> SetAreaAsync(SetAreaRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAreaList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAreaListResponse1 GetAreaList(GetAreaListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAreaList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAreaListResponse1> GetAreaListAsync(GetAreaListRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetArea", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Area")]
        GetAreaResponse1 GetArea(GetAreaRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetArea", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAreaResponse1> GetAreaAsync(GetAreaRequest1 request);
    }
}
