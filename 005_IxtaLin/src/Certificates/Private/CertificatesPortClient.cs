namespace IxtaLin.Certificates.Private {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    internal class CertificatesPortClient : System.ServiceModel.ClientBase<IxtaLin.Certificates.Private.CertificatesPort>, IxtaLin.Certificates.Private.CertificatesPort {
        
        public CertificatesPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IxtaLin.Certificates.Private.LoadPkcs12Response IxtaLin.Certificates.Private.CertificatesPort.LoadPkcs12(IxtaLin.Certificates.Private.LoadPkcs12Request request) {
            return base.Channel.LoadPkcs12(request);
        }
        
        public string LoadPkcs12(IxtaLin.Certificates.Private.Pkcs12 Pkcs12, out string Certificate) {
            IxtaLin.Certificates.Private.LoadPkcs12Request inValue = new IxtaLin.Certificates.Private.LoadPkcs12Request();
            inValue.Pkcs12 = Pkcs12;
            IxtaLin.Certificates.Private.LoadPkcs12Response retVal = ((IxtaLin.Certificates.Private.CertificatesPort)(this)).LoadPkcs12(inValue);
            Certificate = retVal.Certificate;
            return retVal.Id;
        }
        
        public System.Threading.Tasks.Task<IxtaLin.Certificates.Private.LoadPkcs12Response> LoadPkcs12Async(IxtaLin.Certificates.Private.LoadPkcs12Request request) {
            return base.Channel.LoadPkcs12Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IxtaLin.Certificates.Private.CreateCertificate2Response IxtaLin.Certificates.Private.CertificatesPort.CreateCertificate2(IxtaLin.Certificates.Private.CreateCertificate2Request request) {
            return base.Channel.CreateCertificate2(request);
        }
        
        public string CreateCertificate2(ref string Id, IxtaLin.Certificates.Private.CertificateSubject Subject, System.DateTime ValidNotBefore, System.DateTime ValidNotAfter) {
            IxtaLin.Certificates.Private.CreateCertificate2Request inValue = new IxtaLin.Certificates.Private.CreateCertificate2Request();
            inValue.Id = Id;
            inValue.Subject = Subject;
            inValue.ValidNotBefore = ValidNotBefore;
            inValue.ValidNotAfter = ValidNotAfter;
            IxtaLin.Certificates.Private.CreateCertificate2Response retVal = ((IxtaLin.Certificates.Private.CertificatesPort)(this)).CreateCertificate2(inValue);
            Id = retVal.Id;
            return retVal.Certificate;
        }
        
        public System.Threading.Tasks.Task<IxtaLin.Certificates.Private.CreateCertificate2Response> CreateCertificate2Async(IxtaLin.Certificates.Private.CreateCertificate2Request request) {
            return base.Channel.CreateCertificate2Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IxtaLin.Certificates.Private.GetPkcs10Request2Response IxtaLin.Certificates.Private.CertificatesPort.GetPkcs10Request2(IxtaLin.Certificates.Private.GetPkcs10Request2Request request) {
            return base.Channel.GetPkcs10Request2(request);
        }
        
        public string GetPkcs10Request2(string Id, IxtaLin.Certificates.Private.CertificateSubject Subject) {
            IxtaLin.Certificates.Private.GetPkcs10Request2Request inValue = new IxtaLin.Certificates.Private.GetPkcs10Request2Request();
            inValue.Id = Id;
            inValue.Subject = Subject;
            IxtaLin.Certificates.Private.GetPkcs10Request2Response retVal = ((IxtaLin.Certificates.Private.CertificatesPort)(this)).GetPkcs10Request2(inValue);
            return retVal.Pkcs10Request;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IxtaLin.Certificates.Private.GetPkcs10Request2Response> IxtaLin.Certificates.Private.CertificatesPort.GetPkcs10Request2Async(IxtaLin.Certificates.Private.GetPkcs10Request2Request request) {
            return base.Channel.GetPkcs10Request2Async(request);
        }
        
        public System.Threading.Tasks.Task<IxtaLin.Certificates.Private.GetPkcs10Request2Response> GetPkcs10Request2Async(string Id, IxtaLin.Certificates.Private.CertificateSubject Subject) {
            IxtaLin.Certificates.Private.GetPkcs10Request2Request inValue = new IxtaLin.Certificates.Private.GetPkcs10Request2Request();
            inValue.Id = Id;
            inValue.Subject = Subject;
            return ((IxtaLin.Certificates.Private.CertificatesPort)(this)).GetPkcs10Request2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IxtaLin.Certificates.Private.ListCertSetsResponse IxtaLin.Certificates.Private.CertificatesPort.ListCertSets(IxtaLin.Certificates.Private.ListCertSetsRequest request) {
            return base.Channel.ListCertSets(request);
        }
        
        public string[] ListCertSets() {
            IxtaLin.Certificates.Private.ListCertSetsRequest inValue = new IxtaLin.Certificates.Private.ListCertSetsRequest();
            IxtaLin.Certificates.Private.ListCertSetsResponse retVal = ((IxtaLin.Certificates.Private.CertificatesPort)(this)).ListCertSets(inValue);
            return retVal.CertSetNameList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IxtaLin.Certificates.Private.ListCertSetsResponse> IxtaLin.Certificates.Private.CertificatesPort.ListCertSetsAsync(IxtaLin.Certificates.Private.ListCertSetsRequest request) {
            return base.Channel.ListCertSetsAsync(request);
        }
        
        public System.Threading.Tasks.Task<IxtaLin.Certificates.Private.ListCertSetsResponse> ListCertSetsAsync() {
            IxtaLin.Certificates.Private.ListCertSetsRequest inValue = new IxtaLin.Certificates.Private.ListCertSetsRequest();
            return ((IxtaLin.Certificates.Private.CertificatesPort)(this)).ListCertSetsAsync(inValue);
        }
        
        public IxtaLin.Certificates.Private.CertificateSet GetCertSet(string CertSetName) {
            return base.Channel.GetCertSet(CertSetName);
        }
        
        public System.Threading.Tasks.Task<IxtaLin.Certificates.Private.CertificateSet> GetCertSetAsync(string CertSetName) {
            return base.Channel.GetCertSetAsync(CertSetName);
        }
        
        public void SetCertSet(string CertSetName, IxtaLin.Certificates.Private.CertificateSet CertSet) {
            base.Channel.SetCertSet(CertSetName, CertSet);
        }
        
        public System.Threading.Tasks.Task SetCertSetAsync(string CertSetName, IxtaLin.Certificates.Private.CertificateSet CertSet) {
            return base.Channel.SetCertSetAsync(CertSetName, CertSet);
        }
        
        public void SetCRL(string CRL) {
            base.Channel.SetCRL(CRL);
        }
        
        public System.Threading.Tasks.Task SetCRLAsync(string CRL) {
            return base.Channel.SetCRLAsync(CRL);
        }
        
        public string GetCRL() {
            return base.Channel.GetCRL();
        }
        
        public System.Threading.Tasks.Task<string> GetCRLAsync() {
            return base.Channel.GetCRLAsync();
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
    }
}
