namespace IxtaLin.AccessControl.Private.AccessControlService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", ConfigurationName="IxtaLin.AccessControl.Private.AccessControlService.PACSTelvonexPort")]
    internal interface PACSTelvonexPort {
        
        // CODEGEN: Generating message contract since the operation GetAccessControllerConfigurationList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerConfigurationList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAccessControllerConfigurationListResponse GetAccessControllerConfigurationList(GetAccessControllerConfigurationListRequest request);
        
        // CODEGEN: Generating message contract since the operation GetAccessControllerConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessControllerConfiguration")]
        GetAccessControllerConfigurationResponse GetAccessControllerConfiguration(GetAccessControllerConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation SetAccessControllerConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessControllerConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessControllerConfigurationResponse SetAccessControllerConfiguration(SetAccessControllerConfigurationRequest request);
        
        // CODEGEN: Generating message contract since the operation RemoveAccessControllerConfiguration is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessControllerConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveAccessControllerConfigurationResponse RemoveAccessControllerConfiguration(RemoveAccessControllerConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialStatistics", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CredentialStatistics")]
        CredentialStatistics GetCredentialStatistics();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetMasterDBState", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NbrTotalPages")]
        int GetMasterDBState(out int NbrFreePages, out int SizeOnDisk);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/ReOpenMasterDB", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        void ReOpenMasterDB(bool Delete, string Path, string EncryptionKey);
        
        // CODEGEN: Generating message contract since the operation GetAccessControllerInfoList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerInfoList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAccessControllerInfoListResponse1 GetAccessControllerInfoList(GetAccessControllerInfoListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessControllerInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessControllerInfo")]
        GetAccessControllerInfoResponse1 GetAccessControllerInfo(GetAccessControllerInfoRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessControllerList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessControllerList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAccessControllerListResponse1 GetAccessControllerList(GetAccessControllerListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessController is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessController", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessController")]
        GetAccessControllerResponse1 GetAccessController(GetAccessControllerRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetAccessController is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessController", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessControllerResponse1 SetAccessController(SetAccessControllerRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveAccessController is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessController", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveAccessControllerResponse1 RemoveAccessController(RemoveAccessControllerRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetStandardAttributeList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetStandardAttributeList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Attribute")]
        GetStandardAttributeListResponse1 GetStandardAttributeList(GetStandardAttributeListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetVendorAttributeList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetVendorAttributeList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Attribute")]
        GetVendorAttributeListResponse1 GetVendorAttributeList(GetVendorAttributeListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation VerifyRequest is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/VerifyRequest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessGranted")]
        VerifyRequestResponse1 VerifyRequest(VerifyRequestRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RequestAccess is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RequestAccess", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessGranted")]
        RequestAccessResponse1 RequestAccess(RequestAccessRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetCredentialInfoList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialInfoList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetCredentialInfoListResponse1 GetCredentialInfoList(GetCredentialInfoListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetCredentialInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CredentialInfo")]
        GetCredentialInfoResponse1 GetCredentialInfo(GetCredentialInfoRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/EnableCredential", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        void EnableCredential(string Token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/DisableCredential", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        void DisableCredential(string Token, CredentialStatusEnum1 Status);
        
        // CODEGEN: Generating message contract since the operation GetCredentialList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredentialList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetCredentialListResponse1 GetCredentialList(GetCredentialListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetCredential is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetCredential", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Credential")]
        GetCredentialResponse1 GetCredential(GetCredentialRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetCredential is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetCredential", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetCredentialResponse1 SetCredential(SetCredentialRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveCredential is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveCredential", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveCredentialResponse1 RemoveCredential(RemoveCredentialRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessProfileInfoList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileInfoList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAccessProfileInfoListResponse1 GetAccessProfileInfoList(GetAccessProfileInfoListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessProfileInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessProfileInfo")]
        GetAccessProfileInfoResponse1 GetAccessProfileInfo(GetAccessProfileInfoRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessProfileList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfileList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAccessProfileListResponse1 GetAccessProfileList(GetAccessProfileListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessProfile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessProfile")]
        GetAccessProfileResponse1 GetAccessProfile(GetAccessProfileRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetAccessProfile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessProfileResponse1 SetAccessProfile(SetAccessProfileRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveAccessProfile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveAccessProfileResponse1 RemoveAccessProfile(RemoveAccessProfileRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAuthenticationProfileInfoList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileInfoList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAuthenticationProfileInfoListResponse1 GetAuthenticationProfileInfoList(GetAuthenticationProfileInfoListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAuthenticationProfileInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AuthenticationProfileInfo")]
        GetAuthenticationProfileInfoResponse1 GetAuthenticationProfileInfo(GetAuthenticationProfileInfoRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAuthenticationProfileList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfileList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAuthenticationProfileListResponse1 GetAuthenticationProfileList(GetAuthenticationProfileListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAuthenticationProfile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAuthenticationProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AuthenticationProfile")]
        GetAuthenticationProfileResponse1 GetAuthenticationProfile(GetAuthenticationProfileRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetAuthenticationProfile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAuthenticationProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAuthenticationProfileResponse1 SetAuthenticationProfile(SetAuthenticationProfileRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveAuthenticationProfile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAuthenticationProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveAuthenticationProfileResponse1 RemoveAuthenticationProfile(RemoveAuthenticationProfileRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetIdMatchOperators is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetIdMatchOperators", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="IdMatchOperator")]
        GetIdMatchOperatorsResponse1 GetIdMatchOperators(GetIdMatchOperatorsRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetRuleOperators is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetRuleOperators", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RuleOperator")]
        GetRuleOperatorsResponse1 GetRuleOperators(GetRuleOperatorsRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessPointList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessPointList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAccessPointListResponse1 GetAccessPointList(GetAccessPointListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAccessPoint", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AccessPoint")]
        GetAccessPointResponse1 GetAccessPoint(GetAccessPointRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetAccessPoint", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAccessPointResponse1 SetAccessPoint(SetAccessPointRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveAccessPoint", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveAccessPointResponse1 RemoveAccessPoint(RemoveAccessPointRequest1 request);
        
        // CODEGEN: Generating message contract since the operation RemoveArea is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/RemoveArea", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        RemoveAreaResponse1 RemoveArea(RemoveAreaRequest1 request);
        
        // CODEGEN: Generating message contract since the operation SetArea is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/SetArea", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Token")]
        SetAreaResponse1 SetArea(SetAreaRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetAreaList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetAreaList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="NextStartReference")]
        GetAreaListResponse1 GetAreaList(GetAreaListRequest1 request);
        
        // CODEGEN: Generating message contract since the operation GetArea is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/pacs/GetArea", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownType(typeof(DataEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Area")]
        GetAreaResponse1 GetArea(GetAreaRequest1 request);
    }
}
