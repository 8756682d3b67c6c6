namespace IxtaLin.AccessControl.Private.AccessControlService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PACSPortClient : System.ServiceModel.ClientBase<IxtaLin.AccessControl.Private.AccessControlService.PACSPort>, IxtaLin.AccessControl.Private.AccessControlService.PACSPort {
        
        public PACSPortClient() {
        }
        
        public PACSPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PACSPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PACSPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PACSPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public ServiceCapabilities GetServiceCapabilities() {
            return this.Channel.GetServiceCapabilities();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessPointInfoListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessPointInfoList(GetAccessPointInfoListRequest request) {
            return base.Channel.GetAccessPointInfoList(request);
        }
        
        public string GetAccessPointInfoList(int Limit, string StartReference, out AccessPointInfo[] AccessPointInfo) {
            GetAccessPointInfoListRequest inValue = new GetAccessPointInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessPointInfoListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessPointInfoList(inValue);
            AccessPointInfo = retVal.AccessPointInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessPointInfoResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessPointInfo(GetAccessPointInfoRequest request) {
            return base.Channel.GetAccessPointInfo(request);
        }
        
        public AccessPointInfo[] GetAccessPointInfo(string[] Token) {
            GetAccessPointInfoRequest inValue = new GetAccessPointInfoRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessPointInfo(inValue).AccessPointInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAreaInfoListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAreaInfoList(GetAreaInfoListRequest request) {
            return base.Channel.GetAreaInfoList(request);
        }
        
        public string GetAreaInfoList(int Limit, string StartReference, out AreaInfo[] AreaInfo) {
            GetAreaInfoListRequest inValue = new GetAreaInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAreaInfoListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAreaInfoList(inValue);
            AreaInfo = retVal.AreaInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAreaInfoResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAreaInfo(GetAreaInfoRequest request) {
            return base.Channel.GetAreaInfo(request);
        }
        
        public AreaInfo[] GetAreaInfo(string[] Token) {
            GetAreaInfoRequest inValue = new GetAreaInfoRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAreaInfo(inValue).AreaInfo;
        }
        
        public AccessPointState GetAccessPointState(string Token) {
            return base.Channel.GetAccessPointState(Token);
        }
        
        public void EnableAccessPoint(string Token) {
            base.Channel.EnableAccessPoint(Token);
        }
        
        public void DisableAccessPoint(string Token) {
            base.Channel.DisableAccessPoint(Token);
        }
        
        public void ExternalAuthorization(string AccessPointToken, string CredentialToken, string Reason, IxtaLin.AccessControl.Private.AccessControlService.Decision Decision) {
            base.Channel.ExternalAuthorization(AccessPointToken, CredentialToken, Reason, Decision);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessPointListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessPointList(GetAccessPointListRequest request) {
            return base.Channel.GetAccessPointList(request);
        }
        
        public string GetAccessPointList(int Limit, string StartReference, out AccessPoint[] AccessPoint) {
            GetAccessPointListRequest inValue = new GetAccessPointListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessPointListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessPointList(inValue);
            AccessPoint = retVal.AccessPoint;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessPointResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessPoint(GetAccessPointRequest request) {
            return base.Channel.GetAccessPoint(request);
        }
        
        public AccessPoint[] GetAccessPoint(string[] Token) {
            GetAccessPointRequest inValue = new GetAccessPointRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessPoint(inValue).AccessPoint;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessPointResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.SetAccessPoint(SetAccessPointRequest request) {
            return base.Channel.SetAccessPoint(request);
        }
        
        public string[] SetAccessPoint(AccessPoint[] AccessPoint) {
            SetAccessPointRequest inValue = new SetAccessPointRequest();
            inValue.AccessPoint = AccessPoint;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).SetAccessPoint(inValue).Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessPointResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RemoveAccessPoint(RemoveAccessPointRequest request) {
            return base.Channel.RemoveAccessPoint(request);
        }
        
        public void RemoveAccessPoint(string[] Token) {
            RemoveAccessPointRequest inValue = new RemoveAccessPointRequest();
            inValue.Token = Token;
            ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RemoveAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAreaListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAreaList(GetAreaListRequest request) {
            return base.Channel.GetAreaList(request);
        }
        
        public string GetAreaList(int Limit, string StartReference, out Area[] Area) {
            GetAreaListRequest inValue = new GetAreaListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAreaListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAreaList(inValue);
            Area = retVal.Area;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAreaResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetArea(GetAreaRequest request) {
            return base.Channel.GetArea(request);
        }
        
        public Area[] GetArea(string[] Token) {
            GetAreaRequest inValue = new GetAreaRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetArea(inValue).Area;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAreaResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.SetArea(SetAreaRequest request) {
            return base.Channel.SetArea(request);
        }
        
        public string[] SetArea(Area[] Area) {
            SetAreaRequest inValue = new SetAreaRequest();
            inValue.Area = Area;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).SetArea(inValue).Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAreaResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RemoveArea(RemoveAreaRequest request) {
            return base.Channel.RemoveArea(request);
        }
        
        public void RemoveArea(string[] Token) {
            RemoveAreaRequest inValue = new RemoveAreaRequest();
            inValue.Token = Token;
            ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RemoveArea(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerInfoListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessControllerInfoList(GetAccessControllerInfoListRequest request) {
            return base.Channel.GetAccessControllerInfoList(request);
        }
        
        public string GetAccessControllerInfoList(int Limit, string StartReference, out AccessControllerInfo[] AccessControllerInfo) {
            GetAccessControllerInfoListRequest inValue = new GetAccessControllerInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerInfoListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessControllerInfoList(inValue);
            AccessControllerInfo = retVal.AccessControllerInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerInfoResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessControllerInfo(GetAccessControllerInfoRequest request) {
            return base.Channel.GetAccessControllerInfo(request);
        }
        
        public AccessControllerInfo[] GetAccessControllerInfo(string[] Token) {
            GetAccessControllerInfoRequest inValue = new GetAccessControllerInfoRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessControllerInfo(inValue).AccessControllerInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessControllerList(GetAccessControllerListRequest request) {
            return base.Channel.GetAccessControllerList(request);
        }
        
        public string GetAccessControllerList(int Limit, string StartReference, out AccessController[] AccessController) {
            GetAccessControllerListRequest inValue = new GetAccessControllerListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessControllerList(inValue);
            AccessController = retVal.AccessController;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessController(GetAccessControllerRequest request) {
            return base.Channel.GetAccessController(request);
        }
        
        public AccessController[] GetAccessController(string[] Token) {
            GetAccessControllerRequest inValue = new GetAccessControllerRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessController(inValue).AccessController;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessControllerResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.SetAccessController(SetAccessControllerRequest request) {
            return base.Channel.SetAccessController(request);
        }
        
        public string[] SetAccessController(AccessController[] AccessController) {
            SetAccessControllerRequest inValue = new SetAccessControllerRequest();
            inValue.AccessController = AccessController;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).SetAccessController(inValue).Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessControllerResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RemoveAccessController(RemoveAccessControllerRequest request) {
            return base.Channel.RemoveAccessController(request);
        }
        
        public void RemoveAccessController(string[] Token) {
            RemoveAccessControllerRequest inValue = new RemoveAccessControllerRequest();
            inValue.Token = Token;
            ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RemoveAccessController(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetStandardAttributeListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetStandardAttributeList(GetStandardAttributeListRequest request) {
            return base.Channel.GetStandardAttributeList(request);
        }
        
        public IxtaLin.AccessControl.Private.AccessControlService.Attribute[] GetStandardAttributeList() {
            GetStandardAttributeListRequest inValue = new GetStandardAttributeListRequest();
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetStandardAttributeList(inValue).Attribute;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetVendorAttributeListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetVendorAttributeList(GetVendorAttributeListRequest request) {
            return base.Channel.GetVendorAttributeList(request);
        }
        
        public IxtaLin.AccessControl.Private.AccessControlService.Attribute[] GetVendorAttributeList() {
            GetVendorAttributeListRequest inValue = new GetVendorAttributeListRequest();
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetVendorAttributeList(inValue).Attribute;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VerifyRequestResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.VerifyRequest(VerifyRequestRequest request) {
            return base.Channel.VerifyRequest(request);
        }
        
        public bool VerifyRequest(string Token, IdData[] IdData, string SourceToken, string TargetToken, string Action, NameValue[] Environment, out string Reason) {
            VerifyRequestRequest inValue = new VerifyRequestRequest();
            inValue.Token = Token;
            inValue.IdData = IdData;
            inValue.SourceToken = SourceToken;
            inValue.TargetToken = TargetToken;
            inValue.Action = Action;
            inValue.Environment = Environment;
            VerifyRequestResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).VerifyRequest(inValue);
            Reason = retVal.Reason;
            return retVal.AccessGranted;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RequestAccessResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RequestAccess(RequestAccessRequest request) {
            return base.Channel.RequestAccess(request);
        }
        
        public bool RequestAccess(string Token, IdData[] IdData, string SourceToken, string TargetToken, string Action, NameValue[] Environment, out string Reason) {
            RequestAccessRequest inValue = new RequestAccessRequest();
            inValue.Token = Token;
            inValue.IdData = IdData;
            inValue.SourceToken = SourceToken;
            inValue.TargetToken = TargetToken;
            inValue.Action = Action;
            inValue.Environment = Environment;
            RequestAccessResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RequestAccess(inValue);
            Reason = retVal.Reason;
            return retVal.AccessGranted;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialInfoListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetCredentialInfoList(GetCredentialInfoListRequest request) {
            return base.Channel.GetCredentialInfoList(request);
        }
        
        public string GetCredentialInfoList(int Limit, string StartReference, out CredentialInfo[] CredentialInfo) {
            GetCredentialInfoListRequest inValue = new GetCredentialInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetCredentialInfoListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetCredentialInfoList(inValue);
            CredentialInfo = retVal.CredentialInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialInfoResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetCredentialInfo(GetCredentialInfoRequest request) {
            return base.Channel.GetCredentialInfo(request);
        }
        
        public CredentialInfo[] GetCredentialInfo(string[] Token) {
            GetCredentialInfoRequest inValue = new GetCredentialInfoRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetCredentialInfo(inValue).CredentialInfo;
        }
        
        public void EnableCredential(string Token) {
            base.Channel.EnableCredential(Token);
        }
        
        public void DisableCredential(string Token, IxtaLin.AccessControl.Private.AccessControlService.CredentialStatusEnum Status) {
            base.Channel.DisableCredential(Token, Status);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetCredentialList(GetCredentialListRequest request) {
            return base.Channel.GetCredentialList(request);
        }
        
        public string GetCredentialList(int Limit, string StartReference, out Credential[] Credential) {
            GetCredentialListRequest inValue = new GetCredentialListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetCredentialListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetCredentialList(inValue);
            Credential = retVal.Credential;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetCredential(GetCredentialRequest request) {
            return base.Channel.GetCredential(request);
        }
        
        public Credential[] GetCredential(string[] Token) {
            GetCredentialRequest inValue = new GetCredentialRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetCredential(inValue).Credential;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetCredentialResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.SetCredential(SetCredentialRequest request) {
            return base.Channel.SetCredential(request);
        }
        
        public string[] SetCredential(Credential[] Credential) {
            SetCredentialRequest inValue = new SetCredentialRequest();
            inValue.Credential = Credential;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).SetCredential(inValue).Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveCredentialResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RemoveCredential(RemoveCredentialRequest request) {
            return base.Channel.RemoveCredential(request);
        }
        
        public void RemoveCredential(string[] Token) {
            RemoveCredentialRequest inValue = new RemoveCredentialRequest();
            inValue.Token = Token;
            ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RemoveCredential(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileInfoListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessProfileInfoList(GetAccessProfileInfoListRequest request) {
            return base.Channel.GetAccessProfileInfoList(request);
        }
        
        public string GetAccessProfileInfoList(int Limit, string StartReference, out AccessProfileInfo[] AccessProfileInfo) {
            GetAccessProfileInfoListRequest inValue = new GetAccessProfileInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessProfileInfoListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessProfileInfoList(inValue);
            AccessProfileInfo = retVal.AccessProfileInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileInfoResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessProfileInfo(GetAccessProfileInfoRequest request) {
            return base.Channel.GetAccessProfileInfo(request);
        }
        
        public AccessProfileInfo[] GetAccessProfileInfo(string[] Token) {
            GetAccessProfileInfoRequest inValue = new GetAccessProfileInfoRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessProfileInfo(inValue).AccessProfileInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessProfileList(GetAccessProfileListRequest request) {
            return base.Channel.GetAccessProfileList(request);
        }
        
        public string GetAccessProfileList(int Limit, string StartReference, out AccessProfile[] AccessProfile) {
            GetAccessProfileListRequest inValue = new GetAccessProfileListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessProfileListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessProfileList(inValue);
            AccessProfile = retVal.AccessProfile;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAccessProfile(GetAccessProfileRequest request) {
            return base.Channel.GetAccessProfile(request);
        }
        
        public AccessProfile[] GetAccessProfile(string[] Token) {
            GetAccessProfileRequest inValue = new GetAccessProfileRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAccessProfile(inValue).AccessProfile;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessProfileResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.SetAccessProfile(SetAccessProfileRequest request) {
            return base.Channel.SetAccessProfile(request);
        }
        
        public string[] SetAccessProfile(AccessProfile[] AccessProfile) {
            SetAccessProfileRequest inValue = new SetAccessProfileRequest();
            inValue.AccessProfile = AccessProfile;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).SetAccessProfile(inValue).Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessProfileResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RemoveAccessProfile(RemoveAccessProfileRequest request) {
            return base.Channel.RemoveAccessProfile(request);
        }
        
        public void RemoveAccessProfile(string[] Token) {
            RemoveAccessProfileRequest inValue = new RemoveAccessProfileRequest();
            inValue.Token = Token;
            ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RemoveAccessProfile(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileInfoListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAuthenticationProfileInfoList(GetAuthenticationProfileInfoListRequest request) {
            return base.Channel.GetAuthenticationProfileInfoList(request);
        }
        
        public string GetAuthenticationProfileInfoList(int Limit, string StartReference, out AuthenticationProfileInfo[] AuthenticationProfileInfo) {
            GetAuthenticationProfileInfoListRequest inValue = new GetAuthenticationProfileInfoListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAuthenticationProfileInfoListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAuthenticationProfileInfoList(inValue);
            AuthenticationProfileInfo = retVal.AuthenticationProfileInfo;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileInfoResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAuthenticationProfileInfo(GetAuthenticationProfileInfoRequest request) {
            return base.Channel.GetAuthenticationProfileInfo(request);
        }
        
        public AuthenticationProfileInfo[] GetAuthenticationProfileInfo(string[] Token) {
            GetAuthenticationProfileInfoRequest inValue = new GetAuthenticationProfileInfoRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAuthenticationProfileInfo(inValue).AuthenticationProfileInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileListResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAuthenticationProfileList(GetAuthenticationProfileListRequest request) {
            return base.Channel.GetAuthenticationProfileList(request);
        }
        
        public string GetAuthenticationProfileList(int Limit, string StartReference, out AuthenticationProfile[] AuthenticationProfile) {
            GetAuthenticationProfileListRequest inValue = new GetAuthenticationProfileListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAuthenticationProfileListResponse retVal = ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAuthenticationProfileList(inValue);
            AuthenticationProfile = retVal.AuthenticationProfile;
            return retVal.NextStartReference;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetAuthenticationProfile(GetAuthenticationProfileRequest request) {
            return base.Channel.GetAuthenticationProfile(request);
        }
        
        public AuthenticationProfile[] GetAuthenticationProfile(string[] Token) {
            GetAuthenticationProfileRequest inValue = new GetAuthenticationProfileRequest();
            inValue.Token = Token;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetAuthenticationProfile(inValue).AuthenticationProfile;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAuthenticationProfileResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.SetAuthenticationProfile(SetAuthenticationProfileRequest request) {
            return base.Channel.SetAuthenticationProfile(request);
        }
        
        public string[] SetAuthenticationProfile(AuthenticationProfile[] AuthenticationProfile) {
            SetAuthenticationProfileRequest inValue = new SetAuthenticationProfileRequest();
            inValue.AuthenticationProfile = AuthenticationProfile;
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).SetAuthenticationProfile(inValue).Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAuthenticationProfileResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.RemoveAuthenticationProfile(RemoveAuthenticationProfileRequest request) {
            return base.Channel.RemoveAuthenticationProfile(request);
        }
        
        public void RemoveAuthenticationProfile(string[] Token) {
            RemoveAuthenticationProfileRequest inValue = new RemoveAuthenticationProfileRequest();
            inValue.Token = Token;
            ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).RemoveAuthenticationProfile(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetIdMatchOperatorsResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetIdMatchOperators(GetIdMatchOperatorsRequest request) {
            return base.Channel.GetIdMatchOperators(request);
        }
        
        public IxtaLin.AccessControl.Private.AccessControlService.IdMatchOperator[] GetIdMatchOperators() {
            GetIdMatchOperatorsRequest inValue = new GetIdMatchOperatorsRequest();
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetIdMatchOperators(inValue).IdMatchOperator;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRuleOperatorsResponse IxtaLin.AccessControl.Private.AccessControlService.PACSPort.GetRuleOperators(GetRuleOperatorsRequest request) {
            return base.Channel.GetRuleOperators(request);
        }
        
        public IxtaLin.AccessControl.Private.AccessControlService.RuleOperator[] GetRuleOperators() {
            GetRuleOperatorsRequest inValue = new GetRuleOperatorsRequest();
            return ((IxtaLin.AccessControl.Private.AccessControlService.PACSPort)(this)).GetRuleOperators(inValue).RuleOperator;
        }
    }
}
