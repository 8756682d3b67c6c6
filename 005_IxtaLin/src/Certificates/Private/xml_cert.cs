using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.Certificates.Private
{
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertificateIdInUseFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class MaxNumberOfCertificatesFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertificateExpiryFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertificateDuplicateFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertificateFormatFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class LoadPkcs12Fault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class KeyPairGenerationFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertificateDateFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class UnknownCertificateIdFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class Pkcs10GenerationFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertSetFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertSetNotFoundFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class CertNotFoundFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class SetCRLFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class GetCRLFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvonex.com/branenor/ws/certificates")]
    public partial class NoSpaceLeftFault
    {
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/cert")]
    public partial class Pkcs12
    {
        private string idField;
        private string certificateField;
        private string passwordField;

        [XmlElementAttribute(DataType="token", Order=0)]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [XmlElementAttribute(Order=1)]
        public string Certificate
        {
            get
            {
                return this.certificateField;
            }
            set
            {
                this.certificateField = value;
            }
        }

        [XmlElementAttribute(Order=2)]
        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }
    }

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="LoadPkcs12", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal partial class LoadPkcs12Request
    {

        [MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        public Pkcs12 Pkcs12;

        public LoadPkcs12Request()
        {
        }

        public LoadPkcs12Request(Pkcs12 Pkcs12)
        {
            this.Pkcs12 = Pkcs12;
        }
    }

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="LoadPkcs12Response", WrapperNamespace="http://www.telvonex.com/branenor/ws/certificates", IsWrapped=true)]
    internal partial class LoadPkcs12Response
    {

        [XmlElementAttribute(DataType="token")]
        [MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=0)]
        public string Id;

        [MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/certificates", Order=1)]
        public string Certificate;

        public LoadPkcs12Response()
        {
        }

        public LoadPkcs12Response(string Id, string Certificate)
        {
            this.Id = Id;
            this.Certificate = Certificate;
        }
    }
}
