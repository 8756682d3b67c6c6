/*
 * Turns NVR XML reply text into status codes, numbers, booleans and strings. GetDocumentRoot
 * parses the text, and the getters then take the first descendant with the given name and read its
 * first CDATA section, or else its text, trimmed. A missing required element raises
 * BranenorProtocolException carrying any GeneralError code and description found in the same tree.
 * No state is kept between calls.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace IxtaLin.Nvr
{
	/// <summary>
	/// This class is responsible for parsing the output of the NVR
	/// into meaningful types.
	/// </summary>
	internal static class NvrResponseParser
	{
		#region Public Methods

		/// <summary>
		/// The general response from the NVR looks like this:
		/// 
		/// <GeneralSuccess>
		///     <MethodResult/>
		///     <Description>
		///         <![CDATA[---]]>
		///     </Description>
		/// </GeneralSuccess>
		/// 
		/// OR
		/// 
		/// <GeneralError>
		///     <Description>
		///         <![CDATA[BadRequest]]>
		///     </Description>
		/// </GeneralError>
		/// 
		/// </summary>
		public static int ParseGeneralResponse(string response)
		{
			response.RequiresNotNull();

			if (string.IsNullOrWhiteSpace(response))
			{
				throw new BranenorProtocolException("Empty response received");
			}

			var document = GetDocumentRoot(response);

			// A reply counts as success when the root itself or any element below it is named
			// GeneralSuccess, so a GeneralSuccess wrapped in another element still passes.
			if (document.Name == NvrConstants.GeneralSuccessElement || IsNodePresent(document, NvrConstants.GeneralSuccessElement))
			{
				return NvrConstants.SuccessCode;
			}

			// If no ErrorCode element exists this throws a BranenorProtocolException carrying the
			// GeneralError text, rather than returning a code.
			var errorCode = GetElementValueAsString(document, NvrConstants.ErrorCodeElement);

			Log.Warn($"An error was returned by the NVR: {errorCode}");

			int errorCodeInt;

			// A code that is not an integer, such as "abc", becomes -1, while "42" is returned as
			// 42.
			return !int.TryParse(errorCode, out errorCodeInt)
				? NvrConstants.UnknownErrorCode
				: errorCodeInt;
		}

		public static bool IsNodePresent(XContainer xmlNode, string keyName)
		{
			// The name is matched with no XML namespace, at any depth below the container.
			return xmlNode.Descendants(keyName).FirstOrDefault() != null;
		}

		public static string GetElementValueAsString(XContainer xmlNode, string keyName)
		{
			xmlNode.RequiresNotNull();

			var element = xmlNode.Descendants(keyName).FirstOrDefault();

			if (element == null)
			{
				ThrowException(xmlNode, keyName);
			}

			return GetStringValue(element);
		}

		public static System.Collections.Generic.IEnumerable<T> GetElementValues<T>(XContainer xmlNode, string keyName, Func<XElement, T > converter)
		{
			xmlNode.RequiresNotNull();

			// This is lazy: the converter runs only when the result is enumerated, and no match
			// gives an empty sequence rather than an exception.
			return xmlNode.Descendants(keyName).Select(converter);
		}

		public static int GetElementValueAsNumber(XContainer xmlNode, string keyName)
		{
			var elementValue = GetElementValueAsString(xmlNode, keyName);

			int doubleValue;

			// Parses with the current culture and integer style, so "3.5" or an empty value falls
			// through to the exception.
			if (int.TryParse(elementValue, out doubleValue))
			{
				return doubleValue;
			}

			var message = string.Format(
						CultureInfo.InvariantCulture,
						"Expected integer but got: '{0}'",
						elementValue);

			throw new BranenorProtocolException(message);
		}

		public static double GetElementValueAsDouble(XContainer xmlNode, string keyName)
		{
			var elementValue = GetElementValueAsString(xmlNode, keyName);

			double doubleValue;

			// Any number style under the invariant culture accepts forms like "1,234.5" (read as
			// 1234.5) or exponents, whatever the machine's locale.
			if (double.TryParse(elementValue, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue))
			{
				return doubleValue;
			}

			var message = string.Format(
						CultureInfo.InvariantCulture,
						"Expected integer but got: '{0}'",
						elementValue);

			throw new BranenorProtocolException(message);
		}

		public static bool GetElementValueAsBool(XContainer xmlNode, string keyName)
		{
			xmlNode.RequiresNotNull();

			var element = xmlNode.Descendants(keyName).FirstOrDefault();

			if (element == null)
			{
				ThrowException(xmlNode, keyName);
			}

			// Unlike the numeric getters, a present element never fails here: unrecognised text
			// maps to false.
			return TryParseBoolean(GetStringValue(element));
		}

		public static XElement GetDocumentRoot(string response)
		{
			response.RequiresNotNull();

			try
			{
				var document = XDocument.Parse(response);

				var root = document.Root;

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

		public static string TryParseErrorResponse(XContainer root)
		{
			var errorNode = root.Descendants(NvrConstants.ErrorElement).FirstOrDefault();

			if (errorNode == null)
			{
				Log.Warn("No error information was supplied in the response.");

				return null;
			}

			var errorCode = GetStringValue(errorNode.Descendants(NvrConstants.ErrorCodeElement).FirstOrDefault());
			var description = GetStringValue(errorNode.Descendants(NvrConstants.ErrorDescriptionElement).FirstOrDefault());

			// Missing parts become empty strings in the concatenation, so a GeneralError with only
			// a Description of BadRequest gives ":BadRequest".
			return errorCode + ":" + description;
		}

		#endregion Public Methods

		#region Non-Public Methods

		private static bool TryParseBoolean(string value)
		{
			// Upper-casing makes the match case-insensitive: "yes", "y" and "1" are true, and
			// anything unlisted is logged and treated as false.
			switch (value.ToUpperInvariant())
			{
				case "TRUE":
				case "1":
				case "YES":
				case "Y":
					{
						return true;
					}
				case "FALSE":
				case "0":
				case "NO":
				case "N":
					{
						return false;
					}
				default:
					{
						Log.Warn("Unknown boolean value when parsing event: {0}", value);

						return false;
					}
			}
		}

		private static string GetStringValue(XElement node)
		{
			if (node == null)
			{
				return null;
			}

			// A CDATA section anywhere under the node wins over the element's combined text, which
			// suits replies whose Description holds CDATA.
			var value = node.DescendantNodes().OfType<XCData>().FirstOrDefault();

			return (value != null) ? (value.Value.Trim()) : (node.Value.Trim());
		}

		private static void ThrowException(XContainer root, string keyName)
		{
			root.RequiresNotNull();

			// Looks for GeneralError so the thrown message explains why the key is missing; if
			// there is none, msg is null and prints as empty.
			var msg = TryParseErrorResponse(root);

			var errorMessage = string.Format(
				CultureInfo.InvariantCulture,
				"The key: '{0}' was not found in the response. Error: {1}",
				keyName,
				msg);

			throw new BranenorProtocolException(errorMessage);
		}

		#endregion Non-Public Methods
	}
}
