/*
 * One test criterion held as three attributes: id, type and a double value.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivTestCriterion
    {
        [XmlAttribute("id")] public string Id { get; set; }

        [XmlAttribute("type")] public CriterionType Type { get; set; }

        [XmlAttribute("value")] public double Value { get; set; }
    }
}
