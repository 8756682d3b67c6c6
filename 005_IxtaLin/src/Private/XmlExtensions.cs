using IxtaLin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaLin.Private
{
    internal static class XmlExtensions
    {
        /// <remarks>
        /// Grabs descendants by local name, ignoring the namespace.
        /// </remarks>
        public static IEnumerable<XElement> DescendantsIgnoringNamespace(this XContainer source, XName elementName)
        {
            return source
                .Descendants()
                .Where(element => element.Name.LocalName == elementName.LocalName);
        }

        /// <remarks>
        /// Grabs the first child element by local name, ignoring the namespace.
        /// </remarks>
        public static XElement ElementIgnoringNamespace(this XContainer source, XName elementName)
        {
            return source
                .Elements()
                .FirstOrDefault(element => element.Name.LocalName == elementName.LocalName);
        }

        /// <remarks>
        /// Allows for strict parsing of the value.  Will throw if the element is missing or empty (when allowEmpty = false).
        /// </remarks>
        public static T ParseElementValue<T>(this XContainer container, XName elementName, Func<string, T> selector, bool allowEmpty = false)
        {
            // Element lookup here matches the full name including namespace, unlike the
            // IgnoringNamespace helpers.
            var rawValue = container.Element(elementName)?.Value;
            if (string.IsNullOrWhiteSpace(rawValue) && !allowEmpty)
            {
                // ThrowProtocolException is expected to throw; if it returned, the selector would
                // receive the null or blank value.
                ExceptionHelper.ThrowProtocolException("Could not find {0}. Response: {1}.", elementName, container.Document);
            }

            return selector(rawValue);
        }

        /// <remarks>
        /// Allows for strict parsing of the list.  Returns an empty list if the element is missing; will throw if the list has no elements
        /// or has empty elements (when allowEmpty = false).
        /// </remarks>
        public static IReadOnlyList<T> ParseElementListValue<T>(this XContainer container, XName elementName, Func<string, T> selector, bool allowEmpty = false)
        {
            // A missing element returns an empty list, but an element present with no children
            // throws.
            var valuesList = container.Element(elementName)
                ?.Elements()
                .Select(element => element.Value);

            var list = new List<T>();
            if (valuesList == null)
            {
                return list;
            }

            // Values are enumerated lazily, so Any and the loop each walk the child elements.
            if (!valuesList.Any())
            {
                ExceptionHelper.ThrowProtocolException("Could not find {0}. Response: {1}.", elementName, container.Document);
            }

            foreach (var rawString in valuesList)
            {
                if (string.IsNullOrWhiteSpace(rawString) && !allowEmpty)
                {
                    ExceptionHelper.ThrowProtocolException("Found empty value in {0}. {1}", elementName, container.Document);
                }

                list.Add(selector(rawString));
            }

            return list;
        }

        /// <remarks>
        /// Allows for strict parsing of an element value as an int.  Throws if the element cannot be parsed.
        /// </remarks>
        public static int ParseInt(this XElement element)
        {
            // Uses current-culture int parsing.
            if (!int.TryParse(element.Value, out int integer))
            {
                ExceptionHelper.ThrowProtocolException("Could not parse int from {0}", element.Value);
            }

            return integer;
        }

        /// <remarks>
        /// Allows for strict parsing of an element value as an bool.  Throws if the element cannot be parsed.
        /// </remarks>
        public static bool ParseBool(this XElement element)
        {
            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace; "1" and "0" fail.
            if (!bool.TryParse(element.Value, out bool boolean))
            {
                ExceptionHelper.ThrowProtocolException("Could not parse bool from {0}", element.Value);
            }

            return boolean;
        }
    }
}
