/*
 * Response counterpart of the request, written as a "Response" element. It carries version and
 * schema attributes, an overall result attribute and the nested test status.
 */
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [XmlRoot(ElementName = "Response", Namespace = "http://www.telvonex.com/aiv")]
    public class AivStatus
    {
        /// <summary>
        /// Defaults the version to "1.0", while the request defaults to "2.0".
        /// </summary>
        public AivStatus()
        {
            InterfaceVersion = "1.0";
            XsiSchemaLocation = "http://www.telvonex.com/aiv ../../Aiv/Resources/Aiv.xsd";
        }

        [XmlAttribute("interfaceVersion")]
        public string InterfaceVersion
        {
            get;
            set;
        }


        [XmlAttribute("schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string XsiSchemaLocation
        {
            get;
            set;
        }


        /// <summary>
        /// Nested "TestStatus" element; when it is absent from the XML the property stays null.
        /// </summary>
        [XmlElement("TestStatus")]
        public AivTestStatus TestStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Written by enum member name; a value matching no member makes reading fail.
        /// </summary>
        [XmlAttribute("result")]
        public TnsResult Result
        {
            get;
            set;
        }
    }
}
