namespace IxtaLin.Certificates.Private {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/cert")]
    public class CertificateSubject {
        
        private string cField;
        
        private string oField;
        
        private string ouField;
        
        private string dnQualifierField;
        
        private string stField;
        
        private string cnField;
        
        private string serialNumberField;
        
        private string lField;
        
        private string titleField;
        
        private string snField;
        
        private string givenNameField;
        
        private string initialsField;
        
        private string pseudonymField;
        
        private string generationQualifierField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string C {
            get {
                return this.cField;
            }
            set {
                this.cField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string O {
            get {
                return this.oField;
            }
            set {
                this.oField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string OU {
            get {
                return this.ouField;
            }
            set {
                this.ouField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string dnQualifier {
            get {
                return this.dnQualifierField;
            }
            set {
                this.dnQualifierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string ST {
            get {
                return this.stField;
            }
            set {
                this.stField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string CN {
            get {
                return this.cnField;
            }
            set {
                this.cnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string serialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string L {
            get {
                return this.lField;
            }
            set {
                this.lField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string SN {
            get {
                return this.snField;
            }
            set {
                this.snField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string givenName {
            get {
                return this.givenNameField;
            }
            set {
                this.givenNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string initials {
            get {
                return this.initialsField;
            }
            set {
                this.initialsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string pseudonym {
            get {
                return this.pseudonymField;
            }
            set {
                this.pseudonymField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string generationQualifier {
            get {
                return this.generationQualifierField;
            }
            set {
                this.generationQualifierField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/cert")]
    public class CertificateSet {
        
        private string[] certificatesField;
        
        private string[] cACertificatesField;
        
        private string[] trustedCertificatesField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Id", DataType="token", IsNullable=false)]
        public string[] Certificates {
            get {
                return this.certificatesField;
            }
            set {
                this.certificatesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Id", DataType="token", IsNullable=false)]
        public string[] CACertificates {
            get {
                return this.cACertificatesField;
            }
            set {
                this.cACertificatesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Id", DataType="token", IsNullable=false)]
        public string[] TrustedCertificates {
            get {
                return this.trustedCertificatesField;
            }
            set {
                this.trustedCertificatesField = value;
            }
        }
    }
}


namespace IxtaLin.Certificates.Private {
    using System.ServiceModel;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateCertificate2", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal class CreateCertificate2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=1)]
        public IxtaLin.Certificates.Private.CertificateSubject Subject;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=2)]
        public System.DateTime ValidNotBefore;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.telvonex.com/branenor/ws/certificates", Order = 3)]
        public System.DateTime ValidNotAfter;
        
        public CreateCertificate2Request() {
        }
        
        public CreateCertificate2Request(string Id, IxtaLin.Certificates.Private.CertificateSubject Subject, System.DateTime ValidNotBefore, System.DateTime ValidNotAfter) {
            this.Id = Id;
            this.Subject = Subject;
            this.ValidNotBefore = ValidNotBefore;
            this.ValidNotAfter = ValidNotAfter;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateCertificate2Response", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal class CreateCertificate2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=1)]
        public string Certificate;
        
        public CreateCertificate2Response() {
        }
        
        public CreateCertificate2Response(string Id, string Certificate) {
            this.Id = Id;
            this.Certificate = Certificate;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPkcs10Request2", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal class GetPkcs10Request2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=1)]
        public IxtaLin.Certificates.Private.CertificateSubject Subject;
        
        public GetPkcs10Request2Request() {
        }
        
        public GetPkcs10Request2Request(string Id, IxtaLin.Certificates.Private.CertificateSubject Subject) {
            this.Id = Id;
            this.Subject = Subject;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPkcs10Request2Response", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal class GetPkcs10Request2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        public string Pkcs10Request;
        
        public GetPkcs10Request2Response() {
        }
        
        public GetPkcs10Request2Response(string Pkcs10Request) {
            this.Pkcs10Request = Pkcs10Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListCertSets", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal class ListCertSetsRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListCertSetsResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal class ListCertSetsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("CertSetNames", Namespace="http://www.telvonex.com/branenor/ws/cert", IsNullable=false)]
        public string[] CertSetNameList;
        
        public ListCertSetsResponse() {
        }
        
        public ListCertSetsResponse(string[] CertSetNameList) {
            this.CertSetNameList = CertSetNameList;
        }
    }
}

namespace IxtaLin.Certificates.Private
{
    using IxtaLin.Certificates;
    using System.Collections.Generic;
    using System.Linq;

    internal static class Convert
    {
        public static IxtaLin.Certificates.CertificateSet ToCertificateSet(IxtaLin.Certificates.Private.CertificateSet certificateSet)
        {
            return new IxtaLin.Certificates.CertificateSet(certificateSet.Certificates, certificateSet.CACertificates, certificateSet.TrustedCertificates);
        }

        public static IxtaLin.Certificates.Private.CertificateSet ToCertificateSet(IxtaLin.Certificates.CertificateSet certificateSet)
        {
            return new IxtaLin.Certificates.Private.CertificateSet
            {
                Certificates = certificateSet.Certificates.ToArray<string>(),
                CACertificates = certificateSet.CaCertificates.ToArray<string>(),
                TrustedCertificates = certificateSet.TrustedCertificates.ToArray<string>()
            };
        }

        public static IReadOnlyList<string> ToCertSetsResponse(ListCertSetsResponse listCertSetsResponse)
        {
            return listCertSetsResponse.CertSetNameList.ToList<string>();
        }
    }
}
