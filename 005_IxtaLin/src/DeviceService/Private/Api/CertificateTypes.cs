namespace IxtaLin.DeviceService.Private.Api
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;

    // The ONVIF schema types of the device service's certificate and 802.1X calls: the members the
    // clients read or set.

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class BinaryData
    {
        [XmlElement(DataType = "base64Binary", Order = 0)]
        public byte[] Data { get; set; }

        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.w3.org/2005/05/xmlmime")]
        public string contentType { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class Certificate
    {
        [XmlElement(DataType = "token", Order = 0)]
        public string CertificateID { get; set; }

        [XmlElement("Certificate", Order = 1)]
        public BinaryData Certificate1 { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class CertificateStatus
    {
        [XmlElement(DataType = "token", Order = 0)]
        public string CertificateID { get; set; }

        [XmlElement(Order = 1)]
        public bool Status { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class CertificateWithPrivateKey
    {
        [XmlElement(DataType = "token", Order = 0)]
        public string CertificateID { get; set; }

        [XmlElement(Order = 1)]
        public BinaryData Certificate { get; set; }

        [XmlElement(Order = 2)]
        public BinaryData PrivateKey { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class TLSConfiguration
    {
        [XmlElement(DataType = "token", Order = 0)]
        public string CertificateID { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class EAPMethodConfiguration
    {
        [XmlElement(Order = 0)]
        public TLSConfiguration TLSConfiguration { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class Dot1XConfiguration
    {
        [XmlElement(DataType = "token", Order = 0)]
        public string Dot1XConfigurationToken { get; set; }

        [XmlElement(Order = 1)]
        public string Identity { get; set; }

        [XmlElement(Order = 2)]
        public int EAPMethod { get; set; }

        [XmlElement("CACertificateID", DataType = "token", Order = 3)]
        public string[] CACertificateID { get; set; }

        [XmlElement(Order = 4)]
        public EAPMethodConfiguration EAPMethodConfiguration { get; set; }
    }
}
