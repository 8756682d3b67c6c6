namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.reports.example/dawn/monitorreport11")]
    public partial class MeasurableProperty {

        /// <summary>
        /// Packed samples, each item "time:value,time:value,...".
        /// </summary>
        [XmlElement("List")]
        public string[] List { get; set; }

        [XmlElement("Sample")]
        public Sample[] Sample { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("type")]
        public ObservationType Type { get; set; }

        [XmlAttribute("value")]
        public float Value { get; set; }

        [XmlAttribute("unit")]
        public string Unit { get; set; }

        [XmlAttribute("limit")]
        public float Limit { get; set; }

        [XmlIgnore]
        public bool LimitSpecified { get; set; }

        [XmlAttribute("limitExceeded")]
        public bool LimitExceeded { get; set; }

        [XmlIgnore]
        public bool LimitExceededSpecified { get; set; }
    }
}
