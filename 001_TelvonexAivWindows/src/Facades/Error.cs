namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.reports.example/dawn/monitorreport11")]
    public partial class Error {

        [XmlAttribute("errorCode")]
        public int ErrorCode { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }
    }
}
