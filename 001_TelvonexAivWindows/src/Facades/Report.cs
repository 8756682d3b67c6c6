namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Root of a monitor report: the system configuration and the tests run on it.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.reports.example/dawn/monitorreport11")]
    [XmlRoot("Report", Namespace="http://www.reports.example/dawn/monitorreport11", IsNullable=false)]
    public partial class Report {

        public Configuration SystemConfiguration { get; set; }

        [XmlElement("Test")]
        public Test[] Test { get; set; }

        [XmlAttribute("reportId")]
        public string ReportId { get; set; }
    }
}
