namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.reports.example/dawn/monitorreport11")]
    public partial class BinaryData {

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("contentType")]
        public string ContentType { get; set; }

        [XmlText(DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }
}
