namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// What a test measured: a stream, a storage, a device or the system.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.reports.example/dawn/monitorreport11")]
    public partial class Subject {

        [XmlElement("Info")]
        public InformativeProperty[] Info { get; set; }

        [XmlElement("Measurable")]
        public MeasurableProperty[] Measurable { get; set; }

        [XmlElement("Attachment")]
        public BinaryData[] Attachment { get; set; }

        [XmlElement("Error")]
        public Error[] Error { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }
    }
}
