namespace IxtaLin.AccessControl.Services.AccessControlService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    internal class PACSTelvonexPortClient : System.ServiceModel.ClientBase<PACSTelvonexPort>, PACSTelvonexPort
    {

        public PACSTelvonexPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerConfigurationListResponse PACSTelvonexPort.GetAccessControllerConfigurationList(GetAccessControllerConfigurationListRequest request)
        {
            return base.Channel.GetAccessControllerConfigurationList(request);
        }

        public string GetAccessControllerConfigurationList(int Limit, string StartReference, out AccessControllerConfiguration[] AccessControllerConfiguration)
        {
            GetAccessControllerConfigurationListRequest inValue = new GetAccessControllerConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerConfigurationListResponse retVal = ((PACSTelvonexPort)(this)).GetAccessControllerConfigurationList(inValue);
            AccessControllerConfiguration = retVal.AccessControllerConfiguration;
            return retVal.NextStartReference;
        }

        public System.Threading.Tasks.Task<GetAccessControllerConfigurationListResponse> GetAccessControllerConfigurationListAsync(GetAccessControllerConfigurationListRequest request)
        {
            return base.Channel.GetAccessControllerConfigurationListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerConfigurationResponse PACSTelvonexPort.GetAccessControllerConfiguration(GetAccessControllerConfigurationRequest request)
        {
            return base.Channel.GetAccessControllerConfiguration(request);
        }

        public AccessControllerConfiguration[] GetAccessControllerConfiguration(string[] Token)
        {
            GetAccessControllerConfigurationRequest inValue = new GetAccessControllerConfigurationRequest();
            inValue.Token = Token;
            GetAccessControllerConfigurationResponse retVal = ((PACSTelvonexPort)(this)).GetAccessControllerConfiguration(inValue);
            return retVal.AccessControllerConfiguration;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAccessControllerConfigurationResponse> PACSTelvonexPort.GetAccessControllerConfigurationAsync(GetAccessControllerConfigurationRequest request)
        {
            return base.Channel.GetAccessControllerConfigurationAsync(request);
        }

        public System.Threading.Tasks.Task<GetAccessControllerConfigurationResponse> GetAccessControllerConfigurationAsync(string[] Token)
        {
            GetAccessControllerConfigurationRequest inValue = new GetAccessControllerConfigurationRequest();
            inValue.Token = Token;
            return ((PACSTelvonexPort)(this)).GetAccessControllerConfigurationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessControllerConfigurationResponse PACSTelvonexPort.SetAccessControllerConfiguration(SetAccessControllerConfigurationRequest request)
        {
            return base.Channel.SetAccessControllerConfiguration(request);
        }

        public string[] SetAccessControllerConfiguration(AccessControllerConfiguration[] AccessControllerConfiguration)
        {
            SetAccessControllerConfigurationRequest inValue = new SetAccessControllerConfigurationRequest();
            inValue.AccessControllerConfiguration = AccessControllerConfiguration;
            SetAccessControllerConfigurationResponse retVal = ((PACSTelvonexPort)(this)).SetAccessControllerConfiguration(inValue);
            return retVal.Token;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetAccessControllerConfigurationResponse> PACSTelvonexPort.SetAccessControllerConfigurationAsync(SetAccessControllerConfigurationRequest request)
        {
            return base.Channel.SetAccessControllerConfigurationAsync(request);
        }

        public System.Threading.Tasks.Task<SetAccessControllerConfigurationResponse> SetAccessControllerConfigurationAsync(AccessControllerConfiguration[] AccessControllerConfiguration)
        {
            SetAccessControllerConfigurationRequest inValue = new SetAccessControllerConfigurationRequest();
            inValue.AccessControllerConfiguration = AccessControllerConfiguration;
            return ((PACSTelvonexPort)(this)).SetAccessControllerConfigurationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessControllerConfigurationResponse PACSTelvonexPort.RemoveAccessControllerConfiguration(RemoveAccessControllerConfigurationRequest request)
        {
            return base.Channel.RemoveAccessControllerConfiguration(request);
        }

        public void RemoveAccessControllerConfiguration(string[] Token)
        {
            RemoveAccessControllerConfigurationRequest inValue = new RemoveAccessControllerConfigurationRequest();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAccessControllerConfiguration(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveAccessControllerConfigurationResponse> PACSTelvonexPort.RemoveAccessControllerConfigurationAsync(RemoveAccessControllerConfigurationRequest request)
        {
            return base.Channel.RemoveAccessControllerConfigurationAsync(request);
        }

        public System.Threading.Tasks.Task<RemoveAccessControllerConfigurationResponse> RemoveAccessControllerConfigurationAsync(string[] Token)
        {
            RemoveAccessControllerConfigurationRequest inValue = new RemoveAccessControllerConfigurationRequest();
            inValue.Token = Token;
            return ((PACSTelvonexPort)(this)).RemoveAccessControllerConfigurationAsync(inValue);
        }

        public CredentialStatistics GetCredentialStatistics()
        {
            return base.Channel.GetCredentialStatistics();
        }

        public System.Threading.Tasks.Task<CredentialStatistics> GetCredentialStatisticsAsync()
        {
            return base.Channel.GetCredentialStatisticsAsync();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMasterDBStateResponse PACSTelvonexPort.GetMasterDBState(GetMasterDBStateRequest request)
        {
            return base.Channel.GetMasterDBState(request);
        }

        public int GetMasterDBState(out int NbrFreePages, out int SizeOnDisk)
        {
            GetMasterDBStateRequest inValue = new GetMasterDBStateRequest();
            GetMasterDBStateResponse retVal = ((PACSTelvonexPort)(this)).GetMasterDBState(inValue);
            NbrFreePages = retVal.NbrFreePages;
            SizeOnDisk = retVal.SizeOnDisk;
            return retVal.NbrTotalPages;
        }

        public System.Threading.Tasks.Task<GetMasterDBStateResponse> GetMasterDBStateAsync(GetMasterDBStateRequest request)
        {
            return base.Channel.GetMasterDBStateAsync(request);
        }

        public void ReOpenMasterDB(bool Delete, string Path, string EncryptionKey)
        {
            base.Channel.ReOpenMasterDB(Delete, Path, EncryptionKey);
        }

        public System.Threading.Tasks.Task ReOpenMasterDBAsync(bool Delete, string Path, string EncryptionKey)
        {
            return base.Channel.ReOpenMasterDBAsync(Delete, Path, EncryptionKey);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerInfoListResponse1 PACSTelvonexPort.GetAccessControllerInfoList(GetAccessControllerInfoListRequest1 request)
        {
            return base.Channel.GetAccessControllerInfoList(request);
        }

        public string GetAccessControllerInfoList(int Limit, string StartReference, out AccessControllerInfo1[] AccessControllerInfo)
        {
            GetAccessControllerInfoListRequest1 inValue = new GetAccessControllerInfoListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessControllerInfoList(inValue);
            AccessControllerInfo = retVal.AccessControllerInfo;
            return retVal.NextStartReference;
        }

        public System.Threading.Tasks.Task<GetAccessControllerInfoListResponse1> GetAccessControllerInfoListAsync(GetAccessControllerInfoListRequest1 request)
        {
            return base.Channel.GetAccessControllerInfoListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerInfoResponse1 PACSTelvonexPort.GetAccessControllerInfo(GetAccessControllerInfoRequest1 request)
        {
            return base.Channel.GetAccessControllerInfo(request);
        }

        public AccessControllerInfo1[] GetAccessControllerInfo(string[] Token)
        {
            GetAccessControllerInfoRequest1 inValue = new GetAccessControllerInfoRequest1();
            inValue.Token = Token;
            GetAccessControllerInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessControllerInfo(inValue);
            return retVal.AccessControllerInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAccessControllerInfoResponse1> PACSTelvonexPort.GetAccessControllerInfoAsync(GetAccessControllerInfoRequest1 request)
        {
            return base.Channel.GetAccessControllerInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetAccessControllerInfoResponse1> GetAccessControllerInfoAsync(string[] Token)
        {
            GetAccessControllerInfoRequest1 inValue = new GetAccessControllerInfoRequest1();
            inValue.Token = Token;
            return ((PACSTelvonexPort)(this)).GetAccessControllerInfoAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerListResponse1 PACSTelvonexPort.GetAccessControllerList(GetAccessControllerListRequest1 request)
        {
            return base.Channel.GetAccessControllerList(request);
        }

        public string GetAccessControllerList(int Limit, string StartReference, out AccessController1[] AccessController)
        {
            GetAccessControllerListRequest1 inValue = new GetAccessControllerListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessControllerList(inValue);
            AccessController = retVal.AccessController;
            return retVal.NextStartReference;
        }

        public System.Threading.Tasks.Task<GetAccessControllerListResponse1> GetAccessControllerListAsync(GetAccessControllerListRequest1 request)
        {
            return base.Channel.GetAccessControllerListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerResponse1 PACSTelvonexPort.GetAccessController(GetAccessControllerRequest1 request)
        {
            return base.Channel.GetAccessController(request);
        }

        public AccessController1[] GetAccessController(string[] Token)
        {
            GetAccessControllerRequest1 inValue = new GetAccessControllerRequest1();
            inValue.Token = Token;
            GetAccessControllerResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessController(inValue);
            return retVal.AccessController;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAccessControllerResponse1> PACSTelvonexPort.GetAccessControllerAsync(GetAccessControllerRequest1 request)
        {
            return base.Channel.GetAccessControllerAsync(request);
        }

        public System.Threading.Tasks.Task<GetAccessControllerResponse1> GetAccessControllerAsync(string[] Token)
        {
            GetAccessControllerRequest1 inValue = new GetAccessControllerRequest1();
            inValue.Token = Token;
            return ((PACSTelvonexPort)(this)).GetAccessControllerAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessControllerResponse1 PACSTelvonexPort.SetAccessController(SetAccessControllerRequest1 request)
        {
            return base.Channel.SetAccessController(request);
        }

        public string[] SetAccessController(AccessController1[] AccessController)
        {
            SetAccessControllerRequest1 inValue = new SetAccessControllerRequest1();
            inValue.AccessController = AccessController;
            SetAccessControllerResponse1 retVal = ((PACSTelvonexPort)(this)).SetAccessController(inValue);
            return retVal.Token;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetAccessControllerResponse1> PACSTelvonexPort.SetAccessControllerAsync(SetAccessControllerRequest1 request)
        {
            return base.Channel.SetAccessControllerAsync(request);
        }

        public System.Threading.Tasks.Task<SetAccessControllerResponse1> SetAccessControllerAsync(AccessController1[] AccessController)
        {
            SetAccessControllerRequest1 inValue = new SetAccessControllerRequest1();
            inValue.AccessController = AccessController;
            return ((PACSTelvonexPort)(this)).SetAccessControllerAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessControllerResponse1 PACSTelvonexPort.RemoveAccessController(RemoveAccessControllerRequest1 request)
        {
            return base.Channel.RemoveAccessController(request);
        }

        public void RemoveAccessController(string[] Token)
        {
            RemoveAccessControllerRequest1 inValue = new RemoveAccessControllerRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAccessController(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveAccessControllerResponse1> PACSTelvonexPort.RemoveAccessControllerAsync(RemoveAccessControllerRequest1 request)
        {
            return base.Channel.RemoveAccessControllerAsync(request);
        }

        public System.Threading.Tasks.Task<RemoveAccessControllerResponse1> RemoveAccessControllerAsync(string[] Token)
        {
            RemoveAccessControllerRequest1 inValue = new RemoveAccessControllerRequest1();
            inValue.Token = Token;
            return ((PACSTelvonexPort)(this)).RemoveAccessControllerAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetStandardAttributeListResponse1 PACSTelvonexPort.GetStandardAttributeList(GetStandardAttributeListRequest1 request)
        {
            return base.Channel.GetStandardAttributeList(request);
        }

        public Attribute[] GetStandardAttributeList()
        {
            GetStandardAttributeListRequest1 inValue = new GetStandardAttributeListRequest1();
            GetStandardAttributeListResponse1 retVal = ((PACSTelvonexPort)(this)).GetStandardAttributeList(inValue);
            return retVal.Attribute;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetStandardAttributeListResponse1> PACSTelvonexPort.GetStandardAttributeListAsync(GetStandardAttributeListRequest1 request)
        {
            return base.Channel.GetStandardAttributeListAsync(request);
        }

        public System.Threading.Tasks.Task<GetStandardAttributeListResponse1> GetStandardAttributeListAsync()
        {
            GetStandardAttributeListRequest1 inValue = new GetStandardAttributeListRequest1();
            return ((PACSTelvonexPort)(this)).GetStandardAttributeListAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetVendorAttributeListResponse1 PACSTelvonexPort.GetVendorAttributeList(GetVendorAttributeListRequest1 request)
        {
            return base.Channel.GetVendorAttributeList(request);
        }

        public Attribute[] GetVendorAttributeList()
        {
            GetVendorAttributeListRequest1 inValue = new GetVendorAttributeListRequest1();
            GetVendorAttributeListResponse1 retVal = ((PACSTelvonexPort)(this)).GetVendorAttributeList(inValue);
            return retVal.Attribute;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetVendorAttributeListResponse1> PACSTelvonexPort.GetVendorAttributeListAsync(GetVendorAttributeListRequest1 request)
        {
            return base.Channel.GetVendorAttributeListAsync(request);
        }

        public System.Threading.Tasks.Task<GetVendorAttributeListResponse1> GetVendorAttributeListAsync()
        {
            GetVendorAttributeListRequest1 inValue = new GetVendorAttributeListRequest1();
            return ((PACSTelvonexPort)(this)).GetVendorAttributeListAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VerifyRequestResponse1 PACSTelvonexPort.VerifyRequest(VerifyRequestRequest1 request)
        {
            return base.Channel.VerifyRequest(request);
        }

        public bool VerifyRequest(string Token, IdData1[] IdData, string SourceToken, string TargetToken, string Action, NameValue1[] Environment, out string Reason)
        {
            VerifyRequestRequest1 inValue = new VerifyRequestRequest1();
            inValue.Token = Token;
            inValue.IdData = IdData;
            inValue.SourceToken = SourceToken;
            inValue.TargetToken = TargetToken;
            inValue.Action = Action;
            inValue.Environment = Environment;
            VerifyRequestResponse1 retVal = ((PACSTelvonexPort)(this)).VerifyRequest(inValue);
            Reason = retVal.Reason;
            return retVal.AccessGranted;
        }

        public System.Threading.Tasks.Task<VerifyRequestResponse1> VerifyRequestAsync(VerifyRequestRequest1 request)
        {
            return base.Channel.VerifyRequestAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RequestAccessResponse1 PACSTelvonexPort.RequestAccess(RequestAccessRequest1 request)
        {
            return base.Channel.RequestAccess(request);
        }

        public bool RequestAccess(string Token, IdData1[] IdData, string SourceToken, string TargetToken, string Action, NameValue1[] Environment, out string Reason)
        {
            RequestAccessRequest1 inValue = new RequestAccessRequest1();
            inValue.Token = Token;
            inValue.IdData = IdData;
            inValue.SourceToken = SourceToken;
            inValue.TargetToken = TargetToken;
            inValue.Action = Action;
            inValue.Environment = Environment;
            RequestAccessResponse1 retVal = ((PACSTelvonexPort)(this)).RequestAccess(inValue);
            Reason = retVal.Reason;
            return retVal.AccessGranted;
        }

        public System.Threading.Tasks.Task<RequestAccessResponse1> RequestAccessAsync(RequestAccessRequest1 request)
        {
            return base.Channel.RequestAccessAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialInfoListResponse1 PACSTelvonexPort.GetCredentialInfoList(GetCredentialInfoListRequest1 request)
        {
            return base.Channel.GetCredentialInfoList(request);
        }

        public string GetCredentialInfoList(int Limit, string StartReference, out CredentialInfo1[] CredentialInfo)
        {
            GetCredentialInfoListRequest1 inValue = new GetCredentialInfoListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetCredentialInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredentialInfoList(inValue);
            CredentialInfo = retVal.CredentialInfo;
            return retVal.NextStartReference;
        }

        public System.Threading.Tasks.Task<GetCredentialInfoListResponse1> GetCredentialInfoListAsync(GetCredentialInfoListRequest1 request)
        {
            return base.Channel.GetCredentialInfoListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialInfoResponse1 PACSTelvonexPort.GetCredentialInfo(GetCredentialInfoRequest1 request)
        {
            return base.Channel.GetCredentialInfo(request);
        }

        public CredentialInfo1[] GetCredentialInfo(string[] Token)
        {
            GetCredentialInfoRequest1 inValue = new GetCredentialInfoRequest1();
            inValue.Token = Token;
            GetCredentialInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredentialInfo(inValue);
            return retVal.CredentialInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetCredentialInfoResponse1> PACSTelvonexPort.GetCredentialInfoAsync(GetCredentialInfoRequest1 request)
        {
            return base.Channel.GetCredentialInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetCredentialInfoResponse1> GetCredentialInfoAsync(string[] Token)
        {
            GetCredentialInfoRequest1 inValue = new GetCredentialInfoRequest1();
            inValue.Token = Token;
            return ((PACSTelvonexPort)(this)).GetCredentialInfoAsync(inValue);
        }

        public void EnableCredential(string Token)
        {
            base.Channel.EnableCredential(Token);
        }

        public System.Threading.Tasks.Task EnableCredentialAsync(string Token)
        {
            return base.Channel.EnableCredentialAsync(Token);
        }

        public void DisableCredential(string Token, CredentialStatusEnum1 Status)
        {
            base.Channel.DisableCredential(Token, Status);
        }

        public System.Threading.Tasks.Task DisableCredentialAsync(string Token, CredentialStatusEnum1 Status)
        {
            return base.Channel.DisableCredentialAsync(Token, Status);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialListResponse1 PACSTelvonexPort.GetCredentialList(GetCredentialListRequest1 request)
        {
            return base.Channel.GetCredentialList(request);
        }

        public string GetCredentialList(int Limit, string StartReference, out Credential1[] Credential)
        {
            GetCredentialListRequest1 inValue = new GetCredentialListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetCredentialListResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredentialList(inValue);
            Credential = retVal.Credential;
            return retVal.NextStartReference;
        }

        public System.Threading.Tasks.Task<GetCredentialListResponse1> GetCredentialListAsync(GetCredentialListRequest1 request)
        {
            return base.Channel.GetCredentialListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialResponse1 PACSTelvonexPort.GetCredential(GetCredentialRequest1 request)
        {
            return base.Channel.GetCredential(request);
        }

                public Credential1[] GetCredential(string[] Token)

        {

            GetCredentialRequest1 inValue = new GetCredentialRequest1();

            inValue.Token = Token;

            GetCredentialResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredential(inValue);

            return retVal.Credential;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetCredentialResponse1> PACSTelvonexPort.GetCredentialAsync(GetCredentialRequest1 request)

        {

            return base.Channel.GetCredentialAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetCredentialResponse1> GetCredentialAsync(string[] Token)

        {

            GetCredentialRequest1 inValue = new GetCredentialRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetCredentialAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        SetCredentialResponse1 PACSTelvonexPort.SetCredential(SetCredentialRequest1 request)

        {

            return base.Channel.SetCredential(request);

        }

        

        public string[] SetCredential(Credential1[] Credential)

        {

            SetCredentialRequest1 inValue = new SetCredentialRequest1();

            inValue.Credential = Credential;

            SetCredentialResponse1 retVal = ((PACSTelvonexPort)(this)).SetCredential(inValue);

            return retVal.Token;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<SetCredentialResponse1> PACSTelvonexPort.SetCredentialAsync(SetCredentialRequest1 request)

        {

            return base.Channel.SetCredentialAsync(request);

        }

        

        public System.Threading.Tasks.Task<SetCredentialResponse1> SetCredentialAsync(Credential1[] Credential)

        {

            SetCredentialRequest1 inValue = new SetCredentialRequest1();

            inValue.Credential = Credential;

            return ((PACSTelvonexPort)(this)).SetCredentialAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        RemoveCredentialResponse1 PACSTelvonexPort.RemoveCredential(RemoveCredentialRequest1 request)

        {

            return base.Channel.RemoveCredential(request);

        }

        

        public void RemoveCredential(string[] Token)

        {

            RemoveCredentialRequest1 inValue = new RemoveCredentialRequest1();

            inValue.Token = Token;

            ((PACSTelvonexPort)(this)).RemoveCredential(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<RemoveCredentialResponse1> PACSTelvonexPort.RemoveCredentialAsync(RemoveCredentialRequest1 request)

        {

            return base.Channel.RemoveCredentialAsync(request);

        }

        

        public System.Threading.Tasks.Task<RemoveCredentialResponse1> RemoveCredentialAsync(string[] Token)

        {

            RemoveCredentialRequest1 inValue = new RemoveCredentialRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).RemoveCredentialAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAccessProfileInfoListResponse1 PACSTelvonexPort.GetAccessProfileInfoList(GetAccessProfileInfoListRequest1 request)

        {

            return base.Channel.GetAccessProfileInfoList(request);

        }

        

        public string GetAccessProfileInfoList(int Limit, string StartReference, out AccessProfileInfo1[] AccessProfileInfo)

        {

            GetAccessProfileInfoListRequest1 inValue = new GetAccessProfileInfoListRequest1();

            inValue.Limit = Limit;

            inValue.StartReference = StartReference;

            GetAccessProfileInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfileInfoList(inValue);

            AccessProfileInfo = retVal.AccessProfileInfo;

            return retVal.NextStartReference;

        }

        

        public System.Threading.Tasks.Task<GetAccessProfileInfoListResponse1> GetAccessProfileInfoListAsync(GetAccessProfileInfoListRequest1 request)

        {

            return base.Channel.GetAccessProfileInfoListAsync(request);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAccessProfileInfoResponse1 PACSTelvonexPort.GetAccessProfileInfo(GetAccessProfileInfoRequest1 request)

        {

            return base.Channel.GetAccessProfileInfo(request);

        }

        

        public AccessProfileInfo1[] GetAccessProfileInfo(string[] Token)

        {

            GetAccessProfileInfoRequest1 inValue = new GetAccessProfileInfoRequest1();

            inValue.Token = Token;

            GetAccessProfileInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfileInfo(inValue);

            return retVal.AccessProfileInfo;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetAccessProfileInfoResponse1> PACSTelvonexPort.GetAccessProfileInfoAsync(GetAccessProfileInfoRequest1 request)

        {

            return base.Channel.GetAccessProfileInfoAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetAccessProfileInfoResponse1> GetAccessProfileInfoAsync(string[] Token)

        {

            GetAccessProfileInfoRequest1 inValue = new GetAccessProfileInfoRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetAccessProfileInfoAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAccessProfileListResponse1 PACSTelvonexPort.GetAccessProfileList(GetAccessProfileListRequest1 request)

        {

            return base.Channel.GetAccessProfileList(request);

        }

        

        public string GetAccessProfileList(int Limit, string StartReference, out AccessProfile1[] AccessProfile)

        {

            GetAccessProfileListRequest1 inValue = new GetAccessProfileListRequest1();

            inValue.Limit = Limit;

            inValue.StartReference = StartReference;

            GetAccessProfileListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfileList(inValue);

            AccessProfile = retVal.AccessProfile;

            return retVal.NextStartReference;

        }

        

        public System.Threading.Tasks.Task<GetAccessProfileListResponse1> GetAccessProfileListAsync(GetAccessProfileListRequest1 request)

        {

            return base.Channel.GetAccessProfileListAsync(request);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAccessProfileResponse1 PACSTelvonexPort.GetAccessProfile(GetAccessProfileRequest1 request)

        {

            return base.Channel.GetAccessProfile(request);

        }

        

        public AccessProfile1[] GetAccessProfile(string[] Token)

        {

            GetAccessProfileRequest1 inValue = new GetAccessProfileRequest1();

            inValue.Token = Token;

            GetAccessProfileResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfile(inValue);

            return retVal.AccessProfile;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetAccessProfileResponse1> PACSTelvonexPort.GetAccessProfileAsync(GetAccessProfileRequest1 request)

        {

            return base.Channel.GetAccessProfileAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetAccessProfileResponse1> GetAccessProfileAsync(string[] Token)

        {

            GetAccessProfileRequest1 inValue = new GetAccessProfileRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetAccessProfileAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        SetAccessProfileResponse1 PACSTelvonexPort.SetAccessProfile(SetAccessProfileRequest1 request)

        {

            return base.Channel.SetAccessProfile(request);

        }

        

        public string[] SetAccessProfile(AccessProfile1[] AccessProfile)

        {

            SetAccessProfileRequest1 inValue = new SetAccessProfileRequest1();

            inValue.AccessProfile = AccessProfile;

            SetAccessProfileResponse1 retVal = ((PACSTelvonexPort)(this)).SetAccessProfile(inValue);

            return retVal.Token;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<SetAccessProfileResponse1> PACSTelvonexPort.SetAccessProfileAsync(SetAccessProfileRequest1 request)

        {

            return base.Channel.SetAccessProfileAsync(request);

        }

        

        public System.Threading.Tasks.Task<SetAccessProfileResponse1> SetAccessProfileAsync(AccessProfile1[] AccessProfile)

        {

            SetAccessProfileRequest1 inValue = new SetAccessProfileRequest1();

            inValue.AccessProfile = AccessProfile;

            return ((PACSTelvonexPort)(this)).SetAccessProfileAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        RemoveAccessProfileResponse1 PACSTelvonexPort.RemoveAccessProfile(RemoveAccessProfileRequest1 request)

        {

            return base.Channel.RemoveAccessProfile(request);

        }

        

        public void RemoveAccessProfile(string[] Token)

        {

            RemoveAccessProfileRequest1 inValue = new RemoveAccessProfileRequest1();

            inValue.Token = Token;

            ((PACSTelvonexPort)(this)).RemoveAccessProfile(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<RemoveAccessProfileResponse1> PACSTelvonexPort.RemoveAccessProfileAsync(RemoveAccessProfileRequest1 request)

        {

            return base.Channel.RemoveAccessProfileAsync(request);

        }

        

        public System.Threading.Tasks.Task<RemoveAccessProfileResponse1> RemoveAccessProfileAsync(string[] Token)

        {

            RemoveAccessProfileRequest1 inValue = new RemoveAccessProfileRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).RemoveAccessProfileAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAuthenticationProfileInfoListResponse1 PACSTelvonexPort.GetAuthenticationProfileInfoList(GetAuthenticationProfileInfoListRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileInfoList(request);

        }

        

        public string GetAuthenticationProfileInfoList(int Limit, string StartReference, out AuthenticationProfileInfo1[] AuthenticationProfileInfo)

        {

            GetAuthenticationProfileInfoListRequest1 inValue = new GetAuthenticationProfileInfoListRequest1();

            inValue.Limit = Limit;

            inValue.StartReference = StartReference;

            GetAuthenticationProfileInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfileInfoList(inValue);

            AuthenticationProfileInfo = retVal.AuthenticationProfileInfo;

            return retVal.NextStartReference;

        }

        

        public System.Threading.Tasks.Task<GetAuthenticationProfileInfoListResponse1> GetAuthenticationProfileInfoListAsync(GetAuthenticationProfileInfoListRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileInfoListAsync(request);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAuthenticationProfileInfoResponse1 PACSTelvonexPort.GetAuthenticationProfileInfo(GetAuthenticationProfileInfoRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileInfo(request);

        }

        

        public AuthenticationProfileInfo1[] GetAuthenticationProfileInfo(string[] Token)

        {

            GetAuthenticationProfileInfoRequest1 inValue = new GetAuthenticationProfileInfoRequest1();

            inValue.Token = Token;

            GetAuthenticationProfileInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfileInfo(inValue);

            return retVal.AuthenticationProfileInfo;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetAuthenticationProfileInfoResponse1> PACSTelvonexPort.GetAuthenticationProfileInfoAsync(GetAuthenticationProfileInfoRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileInfoAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetAuthenticationProfileInfoResponse1> GetAuthenticationProfileInfoAsync(string[] Token)

        {

            GetAuthenticationProfileInfoRequest1 inValue = new GetAuthenticationProfileInfoRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetAuthenticationProfileInfoAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAuthenticationProfileListResponse1 PACSTelvonexPort.GetAuthenticationProfileList(GetAuthenticationProfileListRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileList(request);

        }

        

        public string GetAuthenticationProfileList(int Limit, string StartReference, out AuthenticationProfile1[] AuthenticationProfile)

        {

            GetAuthenticationProfileListRequest1 inValue = new GetAuthenticationProfileListRequest1();

            inValue.Limit = Limit;

            inValue.StartReference = StartReference;

            GetAuthenticationProfileListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfileList(inValue);

            AuthenticationProfile = retVal.AuthenticationProfile;

            return retVal.NextStartReference;

        }

        

        public System.Threading.Tasks.Task<GetAuthenticationProfileListResponse1> GetAuthenticationProfileListAsync(GetAuthenticationProfileListRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileListAsync(request);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAuthenticationProfileResponse1 PACSTelvonexPort.GetAuthenticationProfile(GetAuthenticationProfileRequest1 request)

        {

            return base.Channel.GetAuthenticationProfile(request);

        }

        

        public AuthenticationProfile1[] GetAuthenticationProfile(string[] Token)

        {

            GetAuthenticationProfileRequest1 inValue = new GetAuthenticationProfileRequest1();

            inValue.Token = Token;

            GetAuthenticationProfileResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfile(inValue);

            return retVal.AuthenticationProfile;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetAuthenticationProfileResponse1> PACSTelvonexPort.GetAuthenticationProfileAsync(GetAuthenticationProfileRequest1 request)

        {

            return base.Channel.GetAuthenticationProfileAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetAuthenticationProfileResponse1> GetAuthenticationProfileAsync(string[] Token)

        {

            GetAuthenticationProfileRequest1 inValue = new GetAuthenticationProfileRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetAuthenticationProfileAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        SetAuthenticationProfileResponse1 PACSTelvonexPort.SetAuthenticationProfile(SetAuthenticationProfileRequest1 request)

        {

            return base.Channel.SetAuthenticationProfile(request);

        }

        

        public string[] SetAuthenticationProfile(AuthenticationProfile1[] AuthenticationProfile)

        {

            SetAuthenticationProfileRequest1 inValue = new SetAuthenticationProfileRequest1();

            inValue.AuthenticationProfile = AuthenticationProfile;

            SetAuthenticationProfileResponse1 retVal = ((PACSTelvonexPort)(this)).SetAuthenticationProfile(inValue);

            return retVal.Token;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<SetAuthenticationProfileResponse1> PACSTelvonexPort.SetAuthenticationProfileAsync(SetAuthenticationProfileRequest1 request)

        {

            return base.Channel.SetAuthenticationProfileAsync(request);

        }

        

        public System.Threading.Tasks.Task<SetAuthenticationProfileResponse1> SetAuthenticationProfileAsync(AuthenticationProfile1[] AuthenticationProfile)

        {

            SetAuthenticationProfileRequest1 inValue = new SetAuthenticationProfileRequest1();

            inValue.AuthenticationProfile = AuthenticationProfile;

            return ((PACSTelvonexPort)(this)).SetAuthenticationProfileAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        RemoveAuthenticationProfileResponse1 PACSTelvonexPort.RemoveAuthenticationProfile(RemoveAuthenticationProfileRequest1 request)

        {

            return base.Channel.RemoveAuthenticationProfile(request);

        }

        

        public void RemoveAuthenticationProfile(string[] Token)

        {

            RemoveAuthenticationProfileRequest1 inValue = new RemoveAuthenticationProfileRequest1();

            inValue.Token = Token;

            ((PACSTelvonexPort)(this)).RemoveAuthenticationProfile(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<RemoveAuthenticationProfileResponse1> PACSTelvonexPort.RemoveAuthenticationProfileAsync(RemoveAuthenticationProfileRequest1 request)

        {

            return base.Channel.RemoveAuthenticationProfileAsync(request);

        }

        

        public System.Threading.Tasks.Task<RemoveAuthenticationProfileResponse1> RemoveAuthenticationProfileAsync(string[] Token)

        {

            RemoveAuthenticationProfileRequest1 inValue = new RemoveAuthenticationProfileRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).RemoveAuthenticationProfileAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetIdMatchOperatorsResponse1 PACSTelvonexPort.GetIdMatchOperators(GetIdMatchOperatorsRequest1 request)

        {

            return base.Channel.GetIdMatchOperators(request);

        }

        

        public IdMatchOperator1[] GetIdMatchOperators()

        {

            GetIdMatchOperatorsRequest1 inValue = new GetIdMatchOperatorsRequest1();

            GetIdMatchOperatorsResponse1 retVal = ((PACSTelvonexPort)(this)).GetIdMatchOperators(inValue);

            return retVal.IdMatchOperator;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetIdMatchOperatorsResponse1> PACSTelvonexPort.GetIdMatchOperatorsAsync(GetIdMatchOperatorsRequest1 request)

        {

            return base.Channel.GetIdMatchOperatorsAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetIdMatchOperatorsResponse1> GetIdMatchOperatorsAsync()

        {

            GetIdMatchOperatorsRequest1 inValue = new GetIdMatchOperatorsRequest1();

            return ((PACSTelvonexPort)(this)).GetIdMatchOperatorsAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetRuleOperatorsResponse1 PACSTelvonexPort.GetRuleOperators(GetRuleOperatorsRequest1 request)

        {

            return base.Channel.GetRuleOperators(request);

        }

        

        public RuleOperator1[] GetRuleOperators()

        {

            GetRuleOperatorsRequest1 inValue = new GetRuleOperatorsRequest1();

            GetRuleOperatorsResponse1 retVal = ((PACSTelvonexPort)(this)).GetRuleOperators(inValue);

            return retVal.RuleOperator;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetRuleOperatorsResponse1> PACSTelvonexPort.GetRuleOperatorsAsync(GetRuleOperatorsRequest1 request)

        {

            return base.Channel.GetRuleOperatorsAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetRuleOperatorsResponse1> GetRuleOperatorsAsync()

        {

            GetRuleOperatorsRequest1 inValue = new GetRuleOperatorsRequest1();

            return ((PACSTelvonexPort)(this)).GetRuleOperatorsAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAccessPointListResponse1 PACSTelvonexPort.GetAccessPointList(GetAccessPointListRequest1 request)

        {

            return base.Channel.GetAccessPointList(request);

        }

        

        public string GetAccessPointList(int Limit, string StartReference, out AccessPoint1[] AccessPoint)

        {

            GetAccessPointListRequest1 inValue = new GetAccessPointListRequest1();

            inValue.Limit = Limit;

            inValue.StartReference = StartReference;

            GetAccessPointListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessPointList(inValue);

            AccessPoint = retVal.AccessPoint;

            return retVal.NextStartReference;

        }

        

        public System.Threading.Tasks.Task<GetAccessPointListResponse1> GetAccessPointListAsync(GetAccessPointListRequest1 request)

        {

            return base.Channel.GetAccessPointListAsync(request);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAccessPointResponse1 PACSTelvonexPort.GetAccessPoint(GetAccessPointRequest1 request)

        {

            return base.Channel.GetAccessPoint(request);

        }

        

        public AccessPoint1[] GetAccessPoint(string[] Token)

        {

            GetAccessPointRequest1 inValue = new GetAccessPointRequest1();

            inValue.Token = Token;

            GetAccessPointResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessPoint(inValue);

            return retVal.AccessPoint;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetAccessPointResponse1> PACSTelvonexPort.GetAccessPointAsync(GetAccessPointRequest1 request)

        {

            return base.Channel.GetAccessPointAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetAccessPointResponse1> GetAccessPointAsync(string[] Token)

        {

            GetAccessPointRequest1 inValue = new GetAccessPointRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetAccessPointAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        SetAccessPointResponse1 PACSTelvonexPort.SetAccessPoint(SetAccessPointRequest1 request)

        {

            return base.Channel.SetAccessPoint(request);

        }

        

        public string[] SetAccessPoint(AccessPoint1[] AccessPoint)

        {

            SetAccessPointRequest1 inValue = new SetAccessPointRequest1();

            inValue.AccessPoint = AccessPoint;

            SetAccessPointResponse1 retVal = ((PACSTelvonexPort)(this)).SetAccessPoint(inValue);

            return retVal.Token;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<SetAccessPointResponse1> PACSTelvonexPort.SetAccessPointAsync(SetAccessPointRequest1 request)

        {

            return base.Channel.SetAccessPointAsync(request);

        }

        

        public System.Threading.Tasks.Task<SetAccessPointResponse1> SetAccessPointAsync(AccessPoint1[] AccessPoint)

        {

            SetAccessPointRequest1 inValue = new SetAccessPointRequest1();

            inValue.AccessPoint = AccessPoint;

            return ((PACSTelvonexPort)(this)).SetAccessPointAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        RemoveAccessPointResponse1 PACSTelvonexPort.RemoveAccessPoint(RemoveAccessPointRequest1 request)

        {

            return base.Channel.RemoveAccessPoint(request);

        }

        

        public void RemoveAccessPoint(string[] Token)

        {

            RemoveAccessPointRequest1 inValue = new RemoveAccessPointRequest1();

            inValue.Token = Token;

            ((PACSTelvonexPort)(this)).RemoveAccessPoint(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<RemoveAccessPointResponse1> PACSTelvonexPort.RemoveAccessPointAsync(RemoveAccessPointRequest1 request)

        {

            return base.Channel.RemoveAccessPointAsync(request);

        }

        

        public System.Threading.Tasks.Task<RemoveAccessPointResponse1> RemoveAccessPointAsync(string[] Token)

        {

            RemoveAccessPointRequest1 inValue = new RemoveAccessPointRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).RemoveAccessPointAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        RemoveAreaResponse1 PACSTelvonexPort.RemoveArea(RemoveAreaRequest1 request)

        {

            return base.Channel.RemoveArea(request);

        }

        

        public void RemoveArea(string[] Token)

        {

            RemoveAreaRequest1 inValue = new RemoveAreaRequest1();

            inValue.Token = Token;

            ((PACSTelvonexPort)(this)).RemoveArea(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<RemoveAreaResponse1> PACSTelvonexPort.RemoveAreaAsync(RemoveAreaRequest1 request)

        {

            return base.Channel.RemoveAreaAsync(request);

        }

        

        public System.Threading.Tasks.Task<RemoveAreaResponse1> RemoveAreaAsync(string[] Token)

        {

            RemoveAreaRequest1 inValue = new RemoveAreaRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).RemoveAreaAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        SetAreaResponse1 PACSTelvonexPort.SetArea(SetAreaRequest1 request)

        {

            return base.Channel.SetArea(request);

        }

        

        public string[] SetArea(Area1[] Area)

        {

            SetAreaRequest1 inValue = new SetAreaRequest1();

            inValue.Area = Area;

            SetAreaResponse1 retVal = ((PACSTelvonexPort)(this)).SetArea(inValue);

            return retVal.Token;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<SetAreaResponse1> PACSTelvonexPort.SetAreaAsync(SetAreaRequest1 request)

        {

            return base.Channel.SetAreaAsync(request);

        }

        

        public System.Threading.Tasks.Task<SetAreaResponse1> SetAreaAsync(Area1[] Area)

        {

            SetAreaRequest1 inValue = new SetAreaRequest1();

            inValue.Area = Area;

            return ((PACSTelvonexPort)(this)).SetAreaAsync(inValue);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAreaListResponse1 PACSTelvonexPort.GetAreaList(GetAreaListRequest1 request)

        {

            return base.Channel.GetAreaList(request);

        }

        

        public string GetAreaList(int Limit, string StartReference, out Area1[] Area)

        {

            GetAreaListRequest1 inValue = new GetAreaListRequest1();

            inValue.Limit = Limit;

            inValue.StartReference = StartReference;

            GetAreaListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAreaList(inValue);

            Area = retVal.Area;

            return retVal.NextStartReference;

        }

        

        public System.Threading.Tasks.Task<GetAreaListResponse1> GetAreaListAsync(GetAreaListRequest1 request)

        {

            return base.Channel.GetAreaListAsync(request);

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        GetAreaResponse1 PACSTelvonexPort.GetArea(GetAreaRequest1 request)

        {

            return base.Channel.GetArea(request);

        }

        

        public Area1[] GetArea(string[] Token)

        {

            GetAreaRequest1 inValue = new GetAreaRequest1();

            inValue.Token = Token;

            GetAreaResponse1 retVal = ((PACSTelvonexPort)(this)).GetArea(inValue);

            return retVal.Area;

        }

        

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<GetAreaResponse1> PACSTelvonexPort.GetAreaAsync(GetAreaRequest1 request)

        {

            return base.Channel.GetAreaAsync(request);

        }

        

        public System.Threading.Tasks.Task<GetAreaResponse1> GetAreaAsync(string[] Token)

        {

            GetAreaRequest1 inValue = new GetAreaRequest1();

            inValue.Token = Token;

            return ((PACSTelvonexPort)(this)).GetAreaAsync(inValue);

        }

        

        public virtual System.Threading.Tasks.Task OpenAsync()

        {

            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));

        }

        

        public virtual System.Threading.Tasks.Task CloseAsync()

        {

            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));

        }

    }

}
