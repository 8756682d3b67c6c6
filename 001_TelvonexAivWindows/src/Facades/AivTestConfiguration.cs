/*
 * One named test, with its type and duration as attributes and its criteria as repeated child
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivTestConfiguration
    {
        [XmlAttribute("name")] public string Name { get; set; }

        /// <summary>
        /// Written by enum member name.
        /// </summary>
        [XmlAttribute("type")] public TestType Type { get; set; }

        /// <summary>
        /// An absent attribute reads back as 0 seconds.
        /// </summary>
        [XmlAttribute("timeSec")] public int TimeSec { get; set; }

        /// <summary>
        /// A concrete list, as the XmlSerializer needs.
        /// </summary>
        [XmlElement("TestCriteria")] public List<AivTestCriterion> TestCriteria { get; set; }
    }
}
