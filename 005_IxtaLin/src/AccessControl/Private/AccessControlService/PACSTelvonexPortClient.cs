/*
 * Gives the program a typed WCF client for the PACS SOAP service: the class inherits ClientBase
 * over the PACSTelvonexPort contract, so every call on an instance goes through the one channel
 * ClientBase holds for it. Most operations come in pairs: an explicit interface member passes a
 * request message object straight to base.Channel, and a public wrapper fills that request from
 * plain arguments, calls the explicit member through a cast of this, and unpacks the response into
 * a return value and out parameters. List operations page with Limit and StartReference and return
 * NextStartReference for the next call. Operations with plain parameters call the channel
 * directly.
 */
namespace IxtaLin.AccessControl.Private.AccessControlService
{
    /// <summary>
    /// Makes the debugger step over these one-line forwarding bodies instead of into them.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PACSTelvonexPortClient : System.ServiceModel.ClientBase<PACSTelvonexPort>, PACSTelvonexPort
    {
        
        /// <summary>
        /// Takes binding, address and behaviors from application configuration, picking the
        /// endpoint whose contract matches the ConfigurationName on PACSTelvonexPort; construction
        /// fails when configuration holds no such endpoint, or more than one.
        /// </summary>
        public PACSTelvonexPortClient()
        {
        }
        
        /// <summary>
        /// Picks the configured endpoint by its name instead of by contract, so configuration may
        /// list several endpoints for this contract.
        /// </summary>
        public PACSTelvonexPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        /// <summary>
        /// Keeps the named endpoint's binding and settings but replaces its address with this URI
        /// string, so one configured endpoint can be aimed at any address passed here.
        /// </summary>
        public PACSTelvonexPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        /// <summary>
        /// Same as the string overload, but takes a ready EndpointAddress object instead of a URI
        /// string.
        /// </summary>
        public PACSTelvonexPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        /// <summary>
        /// Builds the client wholly in code from the given binding and address, with no
        /// configuration lookup.
        /// </summary>
        public PACSTelvonexPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        /// <summary>
        /// Hidden from IntelliSense by the Advanced setting; this explicit member is where the
        /// request message for this operation reaches the channel, and callers normally use the
        /// public overload below instead.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerConfigurationListResponse PACSTelvonexPort.GetAccessControllerConfigurationList(GetAccessControllerConfigurationListRequest request)
        {
            // base.Channel is the proxy shared by every call on this instance; a failed call
            // surfaces here as an exception, so no response field is read and the wrapper's out
            // parameters are never filled from it.
            return base.Channel.GetAccessControllerConfigurationList(request);
        }
        
        /// <summary>
        /// Returns one page of controller configurations: Limit goes to the service as the page
        /// size cap and StartReference says where to resume. Example: a first call with Limit 50
        /// returns reference r and up to the service's page in the out array; the next call passes
        /// (50, r) to continue from there.
        /// </summary>
        public string GetAccessControllerConfigurationList(int Limit, string StartReference, out AccessControllerConfiguration[] AccessControllerConfiguration)
        {
            // A fresh request object is built on every call, so the wrappers keep no state between
            // calls.
            GetAccessControllerConfigurationListRequest inValue = new GetAccessControllerConfigurationListRequest();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            // The cast is needed because the request-taking overload is an explicit interface
            // member, reachable only through the interface type; without it this line would not
            // compile, since the public method of the same name has a different signature.
            GetAccessControllerConfigurationListResponse retVal = ((PACSTelvonexPort)(this)).GetAccessControllerConfigurationList(inValue);
            // The out array comes straight from the response, with no null check by this wrapper.
            AccessControllerConfiguration = retVal.AccessControllerConfiguration;
            // NextStartReference is the part the contract names as this operation's return value.
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerConfigurationResponse PACSTelvonexPort.GetAccessControllerConfiguration(GetAccessControllerConfigurationRequest request)
        {
            return base.Channel.GetAccessControllerConfiguration(request);
        }
        
        /// <summary>
        /// Fetches the configurations for the given tokens in one round trip; the Token array is
        /// sent as passed and the array the service returns is handed back as it stands.
        /// </summary>
        public AccessControllerConfiguration[] GetAccessControllerConfiguration(string[] Token)
        {
            GetAccessControllerConfigurationRequest inValue = new GetAccessControllerConfigurationRequest();
            inValue.Token = Token;
            // Same cast-through-the-interface step as in the list wrapper.
            GetAccessControllerConfigurationResponse retVal = ((PACSTelvonexPort)(this)).GetAccessControllerConfiguration(inValue);
            return retVal.AccessControllerConfiguration;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessControllerConfigurationResponse PACSTelvonexPort.SetAccessControllerConfiguration(SetAccessControllerConfigurationRequest request)
        {
            return base.Channel.SetAccessControllerConfiguration(request);
        }
        
        /// <summary>
        /// Sends the configurations in one request and returns the Token array from the reply.
        /// </summary>
        public string[] SetAccessControllerConfiguration(AccessControllerConfiguration[] AccessControllerConfiguration)
        {
            SetAccessControllerConfigurationRequest inValue = new SetAccessControllerConfigurationRequest();
            inValue.AccessControllerConfiguration = AccessControllerConfiguration;
            SetAccessControllerConfigurationResponse retVal = ((PACSTelvonexPort)(this)).SetAccessControllerConfiguration(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessControllerConfigurationResponse PACSTelvonexPort.RemoveAccessControllerConfiguration(RemoveAccessControllerConfigurationRequest request)
        {
            // The response object is returned to the wrapper, which does not read it.
            return base.Channel.RemoveAccessControllerConfiguration(request);
        }
        
        /// <summary>
        /// Removal yields no data to the caller; the wrapper reports a failure only by the
        /// exception the channel throws.
        /// </summary>
        public void RemoveAccessControllerConfiguration(string[] Token)
        {
            RemoveAccessControllerConfigurationRequest inValue = new RemoveAccessControllerConfigurationRequest();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAccessControllerConfiguration(inValue);
        }
        
        /// <summary>
        /// This operation has no request message object in the contract, so the public method calls
        /// the channel directly with no arguments.
        /// </summary>
        public CredentialStatistics GetCredentialStatistics()
        {
            return base.Channel.GetCredentialStatistics();
        }
        
        /// <summary>
        /// One call returns the service's NbrTotalPages as the result and fills NbrFreePages and
        /// SizeOnDisk from the same reply.
        /// </summary>
        public int GetMasterDBState(out int NbrFreePages, out int SizeOnDisk)
        {
            return base.Channel.GetMasterDBState(out NbrFreePages, out SizeOnDisk);
        }
        
        /// <summary>
        /// Passes Delete, Path and EncryptionKey to the service in one call and waits for the
        /// reply; nothing is kept on the client.
        /// </summary>
        public void ReOpenMasterDB(bool Delete, string Path, string EncryptionKey)
        {
            base.Channel.ReOpenMasterDB(Delete, Path, EncryptionKey);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerInfoListResponse1 PACSTelvonexPort.GetAccessControllerInfoList(GetAccessControllerInfoListRequest1 request)
        {
            return base.Channel.GetAccessControllerInfoList(request);
        }
        
        /// <summary>
        /// Same paging as GetAccessControllerConfigurationList; each page holds
        /// AccessControllerInfo1 items and the returned reference resumes the list.
        /// </summary>
        public string GetAccessControllerInfoList(int Limit, string StartReference, out AccessControllerInfo1[] AccessControllerInfo)
        {
            GetAccessControllerInfoListRequest1 inValue = new GetAccessControllerInfoListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessControllerInfoList(inValue);
            AccessControllerInfo = retVal.AccessControllerInfo;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerInfoResponse1 PACSTelvonexPort.GetAccessControllerInfo(GetAccessControllerInfoRequest1 request)
        {
            return base.Channel.GetAccessControllerInfo(request);
        }
        
        /// <summary>
        /// Looks up controller info for several tokens in a single request.
        /// </summary>
        public AccessControllerInfo1[] GetAccessControllerInfo(string[] Token)
        {
            GetAccessControllerInfoRequest1 inValue = new GetAccessControllerInfoRequest1();
            inValue.Token = Token;
            GetAccessControllerInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessControllerInfo(inValue);
            return retVal.AccessControllerInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerListResponse1 PACSTelvonexPort.GetAccessControllerList(GetAccessControllerListRequest1 request)
        {
            return base.Channel.GetAccessControllerList(request);
        }
        
        /// <summary>
        /// Pages through AccessController1 items with the same Limit and StartReference scheme.
        /// </summary>
        public string GetAccessControllerList(int Limit, string StartReference, out AccessController1[] AccessController)
        {
            GetAccessControllerListRequest1 inValue = new GetAccessControllerListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessControllerListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessControllerList(inValue);
            AccessController = retVal.AccessController;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessControllerResponse1 PACSTelvonexPort.GetAccessController(GetAccessControllerRequest1 request)
        {
            return base.Channel.GetAccessController(request);
        }
        
        /// <summary>
        /// Returns the AccessController1 array the service sends for the given tokens.
        /// </summary>
        public AccessController1[] GetAccessController(string[] Token)
        {
            GetAccessControllerRequest1 inValue = new GetAccessControllerRequest1();
            inValue.Token = Token;
            GetAccessControllerResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessController(inValue);
            return retVal.AccessController;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessControllerResponse1 PACSTelvonexPort.SetAccessController(SetAccessControllerRequest1 request)
        {
            return base.Channel.SetAccessController(request);
        }
        
        /// <summary>
        /// Stores the given controllers in one request and returns the Token array from the reply.
        /// </summary>
        public string[] SetAccessController(AccessController1[] AccessController)
        {
            SetAccessControllerRequest1 inValue = new SetAccessControllerRequest1();
            inValue.AccessController = AccessController;
            SetAccessControllerResponse1 retVal = ((PACSTelvonexPort)(this)).SetAccessController(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessControllerResponse1 PACSTelvonexPort.RemoveAccessController(RemoveAccessControllerRequest1 request)
        {
            return base.Channel.RemoveAccessController(request);
        }
        
        /// <summary>
        /// Removes the controllers named by the tokens; nothing is returned.
        /// </summary>
        public void RemoveAccessController(string[] Token)
        {
            RemoveAccessControllerRequest1 inValue = new RemoveAccessControllerRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAccessController(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetStandardAttributeListResponse1 PACSTelvonexPort.GetStandardAttributeList(GetStandardAttributeListRequest1 request)
        {
            return base.Channel.GetStandardAttributeList(request);
        }
        
        /// <summary>
        /// The request object carries no fields, so the method takes no arguments; the reply's
        /// Attribute array is returned.
        /// </summary>
        public Attribute[] GetStandardAttributeList()
        {
            GetStandardAttributeListRequest1 inValue = new GetStandardAttributeListRequest1();
            GetStandardAttributeListResponse1 retVal = ((PACSTelvonexPort)(this)).GetStandardAttributeList(inValue);
            return retVal.Attribute;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetVendorAttributeListResponse1 PACSTelvonexPort.GetVendorAttributeList(GetVendorAttributeListRequest1 request)
        {
            return base.Channel.GetVendorAttributeList(request);
        }
        
        /// <summary>
        /// Same empty request as the standard list, sent under the GetVendorAttributeList action
        /// instead.
        /// </summary>
        public Attribute[] GetVendorAttributeList()
        {
            GetVendorAttributeListRequest1 inValue = new GetVendorAttributeListRequest1();
            GetVendorAttributeListResponse1 retVal = ((PACSTelvonexPort)(this)).GetVendorAttributeList(inValue);
            return retVal.Attribute;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        VerifyRequestResponse1 PACSTelvonexPort.VerifyRequest(VerifyRequestRequest1 request)
        {
            return base.Channel.VerifyRequest(request);
        }
        
        /// <summary>
        /// Packs Token, IdData, SourceToken, TargetToken, Action and Environment into one
        /// VerifyRequest message and returns AccessGranted from the reply, with the reply's Reason
        /// in the out parameter.
        /// </summary>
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
            // Reason is assigned on every reply that arrives, whether AccessGranted is true or
            // false.
            Reason = retVal.Reason;
            return retVal.AccessGranted;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RequestAccessResponse1 PACSTelvonexPort.RequestAccess(RequestAccessRequest1 request)
        {
            return base.Channel.RequestAccess(request);
        }
        
        /// <summary>
        /// Same inputs and outputs as VerifyRequest, but sent under the RequestAccess action, so
        /// the service handles it as a separate operation.
        /// </summary>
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
            // As in VerifyRequest, Reason is set from the reply before AccessGranted is returned.
            Reason = retVal.Reason;
            return retVal.AccessGranted;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialInfoListResponse1 PACSTelvonexPort.GetCredentialInfoList(GetCredentialInfoListRequest1 request)
        {
            return base.Channel.GetCredentialInfoList(request);
        }
        
        /// <summary>
        /// Pages through CredentialInfo1 items; Limit and StartReference go out and
        /// NextStartReference comes back for the next call.
        /// </summary>
        public string GetCredentialInfoList(int Limit, string StartReference, out CredentialInfo1[] CredentialInfo)
        {
            GetCredentialInfoListRequest1 inValue = new GetCredentialInfoListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetCredentialInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredentialInfoList(inValue);
            CredentialInfo = retVal.CredentialInfo;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialInfoResponse1 PACSTelvonexPort.GetCredentialInfo(GetCredentialInfoRequest1 request)
        {
            return base.Channel.GetCredentialInfo(request);
        }
        
        /// <summary>
        /// Returns CredentialInfo1 entries for the given tokens from one request.
        /// </summary>
        public CredentialInfo1[] GetCredentialInfo(string[] Token)
        {
            GetCredentialInfoRequest1 inValue = new GetCredentialInfoRequest1();
            inValue.Token = Token;
            GetCredentialInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredentialInfo(inValue);
            return retVal.CredentialInfo;
        }
        
        /// <summary>
        /// Takes one token, unlike the array-based calls, and calls the channel directly.
        /// </summary>
        public void EnableCredential(string Token)
        {
            base.Channel.EnableCredential(Token);
        }
        
        /// <summary>
        /// Status is written as the member name of CredentialStatusEnum1, e.g. Lost goes out as the
        /// text Lost.
        /// </summary>
        public void DisableCredential(string Token, CredentialStatusEnum1 Status)
        {
            base.Channel.DisableCredential(Token, Status);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialListResponse1 PACSTelvonexPort.GetCredentialList(GetCredentialListRequest1 request)
        {
            return base.Channel.GetCredentialList(request);
        }
        
        /// <summary>
        /// Pages through full Credential1 items with the same resume-by-reference scheme as the
        /// info list.
        /// </summary>
        public string GetCredentialList(int Limit, string StartReference, out Credential1[] Credential)
        {
            GetCredentialListRequest1 inValue = new GetCredentialListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetCredentialListResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredentialList(inValue);
            Credential = retVal.Credential;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCredentialResponse1 PACSTelvonexPort.GetCredential(GetCredentialRequest1 request)
        {
            return base.Channel.GetCredential(request);
        }
        
        /// <summary>
        /// Returns the Credential1 array the service sends for the tokens.
        /// </summary>
        public Credential1[] GetCredential(string[] Token)
        {
            GetCredentialRequest1 inValue = new GetCredentialRequest1();
            inValue.Token = Token;
            GetCredentialResponse1 retVal = ((PACSTelvonexPort)(this)).GetCredential(inValue);
            return retVal.Credential;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetCredentialResponse1 PACSTelvonexPort.SetCredential(SetCredentialRequest1 request)
        {
            return base.Channel.SetCredential(request);
        }
        
        /// <summary>
        /// Writes the given credentials in one request and returns the Token array from the reply.
        /// </summary>
        public string[] SetCredential(Credential1[] Credential)
        {
            SetCredentialRequest1 inValue = new SetCredentialRequest1();
            inValue.Credential = Credential;
            SetCredentialResponse1 retVal = ((PACSTelvonexPort)(this)).SetCredential(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveCredentialResponse1 PACSTelvonexPort.RemoveCredential(RemoveCredentialRequest1 request)
        {
            return base.Channel.RemoveCredential(request);
        }
        
        /// <summary>
        /// Removes the credentials named by the tokens; only an exception signals failure.
        /// </summary>
        public void RemoveCredential(string[] Token)
        {
            RemoveCredentialRequest1 inValue = new RemoveCredentialRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveCredential(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileInfoListResponse1 PACSTelvonexPort.GetAccessProfileInfoList(GetAccessProfileInfoListRequest1 request)
        {
            return base.Channel.GetAccessProfileInfoList(request);
        }
        
        /// <summary>
        /// Pages through AccessProfileInfo1 items; pass each returned reference as the next
        /// StartReference.
        /// </summary>
        public string GetAccessProfileInfoList(int Limit, string StartReference, out AccessProfileInfo1[] AccessProfileInfo)
        {
            GetAccessProfileInfoListRequest1 inValue = new GetAccessProfileInfoListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessProfileInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfileInfoList(inValue);
            AccessProfileInfo = retVal.AccessProfileInfo;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileInfoResponse1 PACSTelvonexPort.GetAccessProfileInfo(GetAccessProfileInfoRequest1 request)
        {
            return base.Channel.GetAccessProfileInfo(request);
        }
        
        /// <summary>
        /// Returns profile info for the given tokens in one round trip.
        /// </summary>
        public AccessProfileInfo1[] GetAccessProfileInfo(string[] Token)
        {
            GetAccessProfileInfoRequest1 inValue = new GetAccessProfileInfoRequest1();
            inValue.Token = Token;
            GetAccessProfileInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfileInfo(inValue);
            return retVal.AccessProfileInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileListResponse1 PACSTelvonexPort.GetAccessProfileList(GetAccessProfileListRequest1 request)
        {
            return base.Channel.GetAccessProfileList(request);
        }
        
        /// <summary>
        /// Pages through full AccessProfile1 items.
        /// </summary>
        public string GetAccessProfileList(int Limit, string StartReference, out AccessProfile1[] AccessProfile)
        {
            GetAccessProfileListRequest1 inValue = new GetAccessProfileListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessProfileListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfileList(inValue);
            AccessProfile = retVal.AccessProfile;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessProfileResponse1 PACSTelvonexPort.GetAccessProfile(GetAccessProfileRequest1 request)
        {
            return base.Channel.GetAccessProfile(request);
        }
        
        /// <summary>
        /// Returns the AccessProfile1 array for the tokens.
        /// </summary>
        public AccessProfile1[] GetAccessProfile(string[] Token)
        {
            GetAccessProfileRequest1 inValue = new GetAccessProfileRequest1();
            inValue.Token = Token;
            GetAccessProfileResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessProfile(inValue);
            return retVal.AccessProfile;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessProfileResponse1 PACSTelvonexPort.SetAccessProfile(SetAccessProfileRequest1 request)
        {
            return base.Channel.SetAccessProfile(request);
        }
        
        /// <summary>
        /// Stores the profiles and returns the Token array from the reply.
        /// </summary>
        public string[] SetAccessProfile(AccessProfile1[] AccessProfile)
        {
            SetAccessProfileRequest1 inValue = new SetAccessProfileRequest1();
            inValue.AccessProfile = AccessProfile;
            SetAccessProfileResponse1 retVal = ((PACSTelvonexPort)(this)).SetAccessProfile(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessProfileResponse1 PACSTelvonexPort.RemoveAccessProfile(RemoveAccessProfileRequest1 request)
        {
            return base.Channel.RemoveAccessProfile(request);
        }
        
        /// <summary>
        /// Removes the access profiles named by the tokens.
        /// </summary>
        public void RemoveAccessProfile(string[] Token)
        {
            RemoveAccessProfileRequest1 inValue = new RemoveAccessProfileRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAccessProfile(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileInfoListResponse1 PACSTelvonexPort.GetAuthenticationProfileInfoList(GetAuthenticationProfileInfoListRequest1 request)
        {
            return base.Channel.GetAuthenticationProfileInfoList(request);
        }
        
        /// <summary>
        /// Pages through AuthenticationProfileInfo1 items with Limit and StartReference.
        /// </summary>
        public string GetAuthenticationProfileInfoList(int Limit, string StartReference, out AuthenticationProfileInfo1[] AuthenticationProfileInfo)
        {
            GetAuthenticationProfileInfoListRequest1 inValue = new GetAuthenticationProfileInfoListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAuthenticationProfileInfoListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfileInfoList(inValue);
            AuthenticationProfileInfo = retVal.AuthenticationProfileInfo;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileInfoResponse1 PACSTelvonexPort.GetAuthenticationProfileInfo(GetAuthenticationProfileInfoRequest1 request)
        {
            return base.Channel.GetAuthenticationProfileInfo(request);
        }
        
        /// <summary>
        /// Returns authentication profile info for the tokens.
        /// </summary>
        public AuthenticationProfileInfo1[] GetAuthenticationProfileInfo(string[] Token)
        {
            GetAuthenticationProfileInfoRequest1 inValue = new GetAuthenticationProfileInfoRequest1();
            inValue.Token = Token;
            GetAuthenticationProfileInfoResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfileInfo(inValue);
            return retVal.AuthenticationProfileInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileListResponse1 PACSTelvonexPort.GetAuthenticationProfileList(GetAuthenticationProfileListRequest1 request)
        {
            return base.Channel.GetAuthenticationProfileList(request);
        }
        
        /// <summary>
        /// Pages through full AuthenticationProfile1 items.
        /// </summary>
        public string GetAuthenticationProfileList(int Limit, string StartReference, out AuthenticationProfile1[] AuthenticationProfile)
        {
            GetAuthenticationProfileListRequest1 inValue = new GetAuthenticationProfileListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAuthenticationProfileListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfileList(inValue);
            AuthenticationProfile = retVal.AuthenticationProfile;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticationProfileResponse1 PACSTelvonexPort.GetAuthenticationProfile(GetAuthenticationProfileRequest1 request)
        {
            return base.Channel.GetAuthenticationProfile(request);
        }
        
        /// <summary>
        /// Returns the AuthenticationProfile1 array for the tokens.
        /// </summary>
        public AuthenticationProfile1[] GetAuthenticationProfile(string[] Token)
        {
            GetAuthenticationProfileRequest1 inValue = new GetAuthenticationProfileRequest1();
            inValue.Token = Token;
            GetAuthenticationProfileResponse1 retVal = ((PACSTelvonexPort)(this)).GetAuthenticationProfile(inValue);
            return retVal.AuthenticationProfile;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAuthenticationProfileResponse1 PACSTelvonexPort.SetAuthenticationProfile(SetAuthenticationProfileRequest1 request)
        {
            return base.Channel.SetAuthenticationProfile(request);
        }
        
        /// <summary>
        /// Stores the authentication profiles and returns the Token array from the reply.
        /// </summary>
        public string[] SetAuthenticationProfile(AuthenticationProfile1[] AuthenticationProfile)
        {
            SetAuthenticationProfileRequest1 inValue = new SetAuthenticationProfileRequest1();
            inValue.AuthenticationProfile = AuthenticationProfile;
            SetAuthenticationProfileResponse1 retVal = ((PACSTelvonexPort)(this)).SetAuthenticationProfile(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAuthenticationProfileResponse1 PACSTelvonexPort.RemoveAuthenticationProfile(RemoveAuthenticationProfileRequest1 request)
        {
            return base.Channel.RemoveAuthenticationProfile(request);
        }
        
        /// <summary>
        /// Removes the authentication profiles named by the tokens.
        /// </summary>
        public void RemoveAuthenticationProfile(string[] Token)
        {
            RemoveAuthenticationProfileRequest1 inValue = new RemoveAuthenticationProfileRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAuthenticationProfile(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetIdMatchOperatorsResponse1 PACSTelvonexPort.GetIdMatchOperators(GetIdMatchOperatorsRequest1 request)
        {
            return base.Channel.GetIdMatchOperators(request);
        }
        
        /// <summary>
        /// Sends an empty request and returns the reply's IdMatchOperator array.
        /// </summary>
        public IdMatchOperator1[] GetIdMatchOperators()
        {
            GetIdMatchOperatorsRequest1 inValue = new GetIdMatchOperatorsRequest1();
            GetIdMatchOperatorsResponse1 retVal = ((PACSTelvonexPort)(this)).GetIdMatchOperators(inValue);
            return retVal.IdMatchOperator;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRuleOperatorsResponse1 PACSTelvonexPort.GetRuleOperators(GetRuleOperatorsRequest1 request)
        {
            return base.Channel.GetRuleOperators(request);
        }
        
        /// <summary>
        /// Sends an empty request and returns the reply's RuleOperator array.
        /// </summary>
        public RuleOperator1[] GetRuleOperators()
        {
            GetRuleOperatorsRequest1 inValue = new GetRuleOperatorsRequest1();
            GetRuleOperatorsResponse1 retVal = ((PACSTelvonexPort)(this)).GetRuleOperators(inValue);
            return retVal.RuleOperator;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessPointListResponse1 PACSTelvonexPort.GetAccessPointList(GetAccessPointListRequest1 request)
        {
            return base.Channel.GetAccessPointList(request);
        }
        
        /// <summary>
        /// Pages through AccessPoint1 items; the returned string resumes the list on the next call.
        /// </summary>
        public string GetAccessPointList(int Limit, string StartReference, out AccessPoint1[] AccessPoint)
        {
            GetAccessPointListRequest1 inValue = new GetAccessPointListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAccessPointListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessPointList(inValue);
            AccessPoint = retVal.AccessPoint;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAccessPointResponse1 PACSTelvonexPort.GetAccessPoint(GetAccessPointRequest1 request)
        {
            return base.Channel.GetAccessPoint(request);
        }
        
        /// <summary>
        /// Returns the AccessPoint1 array for the tokens.
        /// </summary>
        public AccessPoint1[] GetAccessPoint(string[] Token)
        {
            GetAccessPointRequest1 inValue = new GetAccessPointRequest1();
            inValue.Token = Token;
            GetAccessPointResponse1 retVal = ((PACSTelvonexPort)(this)).GetAccessPoint(inValue);
            return retVal.AccessPoint;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAccessPointResponse1 PACSTelvonexPort.SetAccessPoint(SetAccessPointRequest1 request)
        {
            return base.Channel.SetAccessPoint(request);
        }
        
        /// <summary>
        /// Stores the access points and returns the Token array from the reply.
        /// </summary>
        public string[] SetAccessPoint(AccessPoint1[] AccessPoint)
        {
            SetAccessPointRequest1 inValue = new SetAccessPointRequest1();
            inValue.AccessPoint = AccessPoint;
            SetAccessPointResponse1 retVal = ((PACSTelvonexPort)(this)).SetAccessPoint(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAccessPointResponse1 PACSTelvonexPort.RemoveAccessPoint(RemoveAccessPointRequest1 request)
        {
            return base.Channel.RemoveAccessPoint(request);
        }
        
        /// <summary>
        /// Removes the access points named by the tokens.
        /// </summary>
        public void RemoveAccessPoint(string[] Token)
        {
            RemoveAccessPointRequest1 inValue = new RemoveAccessPointRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveAreaResponse1 PACSTelvonexPort.RemoveArea(RemoveAreaRequest1 request)
        {
            return base.Channel.RemoveArea(request);
        }
        
        /// <summary>
        /// Removes the areas named by the tokens; nothing is returned.
        /// </summary>
        public void RemoveArea(string[] Token)
        {
            RemoveAreaRequest1 inValue = new RemoveAreaRequest1();
            inValue.Token = Token;
            ((PACSTelvonexPort)(this)).RemoveArea(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SetAreaResponse1 PACSTelvonexPort.SetArea(SetAreaRequest1 request)
        {
            return base.Channel.SetArea(request);
        }
        
        /// <summary>
        /// Stores the areas in one request and returns the Token array from the reply.
        /// </summary>
        public string[] SetArea(Area1[] Area)
        {
            SetAreaRequest1 inValue = new SetAreaRequest1();
            inValue.Area = Area;
            SetAreaResponse1 retVal = ((PACSTelvonexPort)(this)).SetArea(inValue);
            return retVal.Token;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAreaListResponse1 PACSTelvonexPort.GetAreaList(GetAreaListRequest1 request)
        {
            return base.Channel.GetAreaList(request);
        }
        
        /// <summary>
        /// Pages through Area1 items with the same Limit and StartReference scheme as the other
        /// list calls.
        /// </summary>
        public string GetAreaList(int Limit, string StartReference, out Area1[] Area)
        {
            GetAreaListRequest1 inValue = new GetAreaListRequest1();
            inValue.Limit = Limit;
            inValue.StartReference = StartReference;
            GetAreaListResponse1 retVal = ((PACSTelvonexPort)(this)).GetAreaList(inValue);
            Area = retVal.Area;
            return retVal.NextStartReference;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAreaResponse1 PACSTelvonexPort.GetArea(GetAreaRequest1 request)
        {
            return base.Channel.GetArea(request);
        }
        
        /// <summary>
        /// Returns the Area1 array the service sends for the given tokens.
        /// </summary>
        public Area1[] GetArea(string[] Token)
        {
            GetAreaRequest1 inValue = new GetAreaRequest1();
            inValue.Token = Token;
            GetAreaResponse1 retVal = ((PACSTelvonexPort)(this)).GetArea(inValue);
            return retVal.Area;
        }
    }
}
