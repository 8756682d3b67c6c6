/*
 * Finds XML elements by local name alone, so an element matches whether it sits in any namespace
 * or none, and the namespace of the requested name is ignored.
 */
using System.Linq;
using System.Xml.Linq;

namespace IxtaLin.ZipStream.Private
{
    internal static class XmlExtensions
    {
        public static System.Collections.Generic.IEnumerable<XElement> DescendantsIgnoringNamespace(this XContainer source, XName elementName)
        {
            // Searches every depth below source and returns a lazy sequence, empty when nothing
            // matches.
            return source.Descendants().Where(element =>
                element.Name.LocalName == elementName.LocalName);
        }

        public static XElement ElementIgnoringNamespace(this XContainer source, XName elementName)
        {
            // Checks only direct children and returns the first match in document order, or null
            // if none.
            return source.Elements().FirstOrDefault(element =>
                element.Name.LocalName == elementName.LocalName);
        }
    }
}
