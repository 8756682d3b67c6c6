using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivTestConfiguration
    {
        [XmlAttribute("name")] public string Name { get; set; }

        [XmlAttribute("type")] public TestType Type { get; set; }

        [XmlAttribute("timeSec")] public int TimeSec { get; set; }

        /// <summary>
        /// XmlSerializer needs a concrete, writable collection type, so an IReadOnlyList here may
        /// not deserialize.
        /// </summary>
        [XmlElement("TestCriteria")] public IReadOnlyList<AivTestCriterion> TestCriteria { get; set; }
    }
}
