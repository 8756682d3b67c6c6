namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// One test, or a collection of tests, with what it measured on each subject.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.reports.example/dawn/monitorreport11")]
    public partial class Test {

        [XmlElement("Test")]
        public Test[] Tests { get; set; }

        [XmlElement("Subject")]
        public Subject[] Subjects { get; set; }

        [XmlElement("Measurable")]
        public MeasurableProperty[] Measurable { get; set; }

        [XmlElement("Error")]
        public Error[] Error { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("startTime")]
        public DateTime StartTime { get; set; }

        [XmlAttribute("duration")]
        public double Duration { get; set; }

        [XmlAttribute("result")]
        public TestResult Result { get; set; }
    }
}
