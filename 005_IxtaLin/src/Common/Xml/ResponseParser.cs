namespace IxtaLin.Common.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using static System.FormattableString;

    internal static class ResponseParser
    {
        /// <summary>
        /// Makes sure that the supplied response is a parsable General Response.
        /// </summary>
        /// <param name="response">Response to investigate.</param>
        /// <exception cref="BranenorProtocolException">If the supplied response is not a General Response.</exception>
        /// <exception cref="BranenorException">If the supplied response is a General Response and the response is not a success message.</exception>
        public static void EnsureSuccessfulResponse(this string response)
        {
            // Null, empty and whitespace responses are rejected before parsing, because
            // XDocument.Parse would otherwise throw a less specific XmlException.
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            XElement root = GetDocumentRoot(response);
            // A GeneralSuccess element anywhere in the document counts as success, not only
            // directly under the root.
            if (IsNodePresent(root, "GeneralSuccess"))
            {
                return;
            }

            // If either element is missing, GetElementValueAsString throws BranenorProtocolException,
            // so a malformed error reply never yields BranenorException.
            string description = GetElementValueAsString(root, "Description");
            string errorCode = GetElementValueAsString(root, "ErrorCode");
            throw new BranenorException(Invariant($"An error was returned by the device: {errorCode}. {description}."));
        }

        /// <summary>
        /// Parses a General Response message.
        /// </summary>
        /// <param name="response">Response to parse.</param>
        /// <returns>Returns 0 if there were no problems triggering the event. A negative value indicated the operation failed.</returns>
        /// <exception cref="BranenorProtocolException">If the response was an invalid General Response message.</exception>
        public static int ParseGeneralResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Empty response received");
            }

            XElement root = GetDocumentRoot(response);
            // Success is reported as 0; a device error code is returned as given.
            if (IsNodePresent(root, "GeneralSuccess"))
            {
                return 0;
            }

            string errorCode = GetElementValueAsString(root, "ErrorCode");
            Log.Warn($"An error was returned by the device: {errorCode}");
            // A non-numeric error code becomes -1; a missing ErrorCode element throws instead.
            if (!int.TryParse(errorCode, out int code))
            {
                return -1;
            }

            return code;
        }

        /// <summary>
        /// Checks if an element with the specified name is present in the document.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>True if the element exists, false if it does not.</returns>
        public static bool IsNodePresent(this XContainer xmlNode, string keyName)
        {
            // Searches every descendant, not only direct children; the name match includes the
            // namespace.
            return xmlNode.Descendants(keyName).FirstOrDefault() != null;
        }

        /// <summary>
        /// Fetches the specified element from the supplied node, if the element is 
        /// not present a BranenorProtocolException will be thrown.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>The value of the specified element or attribute.</returns>
        /// <exception cref="BranenorProtocolException">If the supplied tag could not be found in  the node.</exception>
        public static string GetElementValueAsString(this XContainer xmlNode, string keyName)
        {
            Parameter.RequiresNotNull(xmlNode, nameof(xmlNode));
            // Only the first match in document order is used; later duplicates are ignored.
            XElement element = xmlNode.Descendants(keyName).FirstOrDefault();
            if (element == null)
            {
                ThrowException(xmlNode, keyName);
            }

            return GetStringValue(element);
        }

        /// <summary>
        /// Fetches the specified element from the supplied node, if the element is not defined it returns null.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>The value of the specified element or null if no element is found.</returns>
        public static string TryGetElementValueAsString(this XContainer xmlNode, string keyName)
        {
            Parameter.RequiresNotNull(xmlNode, nameof(xmlNode));
            // Returns null when the element is missing; an element that is present but empty gives
            // "".
            return GetStringValue(xmlNode.Descendants(keyName).FirstOrDefault());
        }

        /// <summary>
        /// Extracts all values from parent node and passes them to the supplied converter.
        /// </summary>
        /// <typeparam name="T">Type of returned items.</typeparam>
        /// <param name="xmlNode">Xml container to search for values.</param>
        /// <param name="keyName">Name of child node to search for.</param>
        /// <param name="converter">Converter of return type.</param>
        /// <returns>Enumerable of returned type.</returns>
        public static IEnumerable<T> GetElementValues<T>(this XContainer xmlNode, string keyName, Func<XElement, T> converter)
        {
            Parameter.RequiresNotNull(xmlNode, nameof(xmlNode));
            // Evaluation is deferred, so the converter runs only as the result is enumerated.
            return xmlNode.Descendants(keyName).Select(converter);
        }

        /// <summary>
        /// Converts the requested element to an integer.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>The value of the specified element or attribute converted to an integer.</returns>
        /// <exception cref="BranenorProtocolException">If the supplied tag could not be found in the node, or it was not an integer.</exception>
        public static int GetElementValueAsNumber(this XContainer xmlNode, string keyName)
        {
            string value = GetElementValueAsString(xmlNode, keyName);
            // Parsed with the current culture and integer styles; overflow beyond Int32 counts as
            // a failure.
            if (int.TryParse(value, out int result))
            {
                return result;
            }

            throw new BranenorProtocolException(Invariant($"Expected integer but got: '{value}'"));
        }

        /// <summary>
        /// Converts the requested element to an integer.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>The value of the specified element or attribute converted to an integer.</returns>
        public static int? TryGetElementValueAsNumber(this XContainer xmlNode, string keyName)
        {
            string value = TryGetElementValueAsString(xmlNode, keyName);
            if (int.TryParse(value, out int result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converts the requested element to a double.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>The value of the specified element or attribute converted to an double.</returns>
        /// <exception cref="BranenorProtocolException">If the supplied tag could not be found in the node, or it was not an double.</exception>
        public static double GetElementValueAsDouble(this XContainer xmlNode, string keyName)
        {
            string value = GetElementValueAsString(xmlNode, keyName);

            // NumberStyles.Any with the invariant culture accepts thousands separators, currency
            // symbols and exponents, for example "1,234.5" gives 1234.5.
            if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                return result;
            }

            throw new BranenorProtocolException(Invariant($"Expected integer but got: '{value}'"));
        }

        /// <summary>
        /// Converts the requested element to a Boolean.
        /// </summary>
        /// <param name="xmlNode">The xml node which containts the value.</param>
        /// <param name="keyName">The tag to look for in the response.</param>
        /// <returns>Boolean representation of supplied element.</returns>
        public static bool GetElementValueAsBool(this XContainer xmlNode, string keyName)
        {
            Parameter.RequiresNotNull(xmlNode, nameof(xmlNode));
            XElement element = xmlNode.Descendants(keyName).FirstOrDefault();
            if (element == null)
            {
                ThrowException(xmlNode, keyName);
            }

            // Values that are not recognized give false with a warning rather than an exception.
            return TryParseBoolean(GetStringValue(element));
        }

        /// <summary>
        /// Extracts the root element from the supplied response, if an error occurs it is 
        /// wrapped inside a BranenorProtocolException and rethrown in order to unify the behavior.
        /// </summary>
        /// <param name="response">BRANENOR response to parse.</param>
        /// <returns>Root element.</returns>
        /// <exception cref="BranenorProtocolException">If the supplied response could not be extracted into an XML format.</exception>
        public static XElement GetDocumentRoot(this string response)
        {
            Parameter.RequiresNotNull(response, nameof(response));
            try
            {
                // An XmlException is wrapped below, so callers only need to catch
                // BranenorProtocolException.
                XElement root = XDocument.Parse(response).Root;
                if (root == null)
                {
                    throw new BranenorProtocolException("Could not find root element in response: " + response);
                }

                return root;
            }
            catch (XmlException exception)
            {
                throw new BranenorProtocolException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Fetches the specified element from the supplied node, if the element is 
        /// not present a BranenorProtocolException will be thrown.
        /// </summary>
        /// <param name="xmlElement">The xml node which containts the attribute.</param>
        /// <param name="attributeName">The name of the attribute to look for in the node.</param>
        /// <returns>The value of the attribute.</returns>
        /// <exception cref="BranenorProtocolException">If the supplied attribute could not be found in  the node.</exception>
        public static string GetAttributeValueAsString(XElement xmlElement, string attributeName)
        {
            Parameter.RequiresNotNull(xmlElement, nameof(xmlElement));
            // The comparison uses XName, so a prefixed attribute name would have to include its
            // namespace to match.
            XAttribute attribute = xmlElement.Attributes().FirstOrDefault(a => a.Name == attributeName);
            if (null == attribute)
            {
                // Any GeneralError in the element is added to the message; null is shown as empty
                // text.
                string error = TryParseErrorResponse(xmlElement);
                throw new BranenorProtocolException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The attribute: '{0}' was not found in the response. Error: {1}",
                        attributeName,
                        error));
            }

            // Leading and trailing whitespace is removed before the value is returned or parsed.
            return attribute.Value.Trim();
        }

        /// <summary>
        /// Converts the specified attribute to an integer.
        /// </summary>
        /// <param name="xmlElement">The xml node which containts the attribute.</param>
        /// <param name="attributeName">The name of the attribute to look for in the node.</param>
        /// <returns>The value of the attribute as integer.</returns>
        /// <exception cref="BranenorProtocolException">If the supplied attribute could not be found in the node, or it was not an integer.</exception>
        public static int GetAttributeValueAsInt(XElement xmlElement, string attributeName)
        {
            string value = GetAttributeValueAsString(xmlElement, attributeName);
            if (int.TryParse(value, out int result))
            {
                return result;
            }

            throw new BranenorProtocolException(Invariant($"Expected integer but got: '{value}'"));
        }

        /// <summary>
        /// Finds the first descendant element with the specified name.
        /// </summary>
        /// <param name="root">The XML element containing child elements.</param>
        /// <param name="elementName">Name of the child element.</param>
        /// <param name="node">The child element, or null if it was not found.</param>
        /// <returns>True if the child element exists, false otherwise.</returns>
        /// <exception cref="BranenorProtocolException">If the search for the child element failed.</exception>
        public static bool TryGetNode(XElement root, string elementName, out XElement node)
        {
            try
            {
                // Non-fatal failures are wrapped, so callers get BranenorProtocolException; a null
                // root ends up wrapped in the same way.
                node = root.Descendants(elementName).FirstOrDefault();
                return node != null;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                throw new BranenorProtocolException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Tries to parse the General error response into a '[ErrorCode]:[Description]' string representation.
        /// </summary>
        /// <param name="root">The XML element containing child elements.</param>
        /// <returns>The general error if present, null if there is no general error.</returns>
        public static string TryParseErrorResponse(this XContainer root)
        {
            XElement generalError = root.Descendants("GeneralError").FirstOrDefault();
            if (generalError == null)
            {
                Log.Warn("No error information was supplied in the response.");
                return null;
            }

            string errorCode = GetStringValue(generalError.Descendants("ErrorCode").FirstOrDefault());
            string description = GetStringValue(generalError.Descendants("Description").FirstOrDefault());
            // Example: code 10 with description "Bad" gives "10:Bad"; missing children give null
            // parts, which string concatenation turns into empty text.
            return errorCode + ":" + description;
        }

        /// <summary>
        /// Converts the supplied value into a boolean value.
        /// </summary>
        /// <remarks>This method is based on the Device_Bool type in the BRANENOR Library documentation.</remarks>
        /// <param name="value">Value to convert.</param>
        /// <returns>Returns true if the supplied value was one of: TRUE, YES, 1 or Y. Otherwise returns false.</returns>
        private static bool TryParseBoolean(string value)
        {
            // The input is upper-cased invariantly, so "yes" and "Yes" both match; a null input
            // throws NullReferenceException here.
            switch (value.ToUpperInvariant())
            {
                case "TRUE":
                case "YES":
                case "1":
                case "Y":
                    return true;
                case "FALSE":
                case "NO":
                case "0":
                case "N":
                    return false;

                default:
                    Log.Warn("Unknown boolean value when parsing event: {0}", value);
                    return false;
            }
        }

        /// <summary>
        /// Returns null only when the node itself is null.
        /// </summary>
        private static string GetStringValue(XElement node)
        {
            if (node == null)
            {
                return null;
            }

            // Bug seen in ACAP response
            XCData cdata = node.DescendantNodes().OfType<XCData>().FirstOrDefault();
            // When CDATA is present, only the first CDATA section is returned, ignoring
            // surrounding text.
            if (cdata != null)
            {
                return cdata.Value.Trim();
            }

            return node.Value.Trim();
        }

        private static void ThrowException(XContainer root, string keyName)
        {
            Parameter.RequiresNotNull(root, nameof(root));
            // Includes any GeneralError details from the reply in the message.
            string error = TryParseErrorResponse(root);
            throw new BranenorProtocolException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The key: '{0}' was not found in the response. Error: {1}",
                    keyName,
                    error));
        }
    }
}
