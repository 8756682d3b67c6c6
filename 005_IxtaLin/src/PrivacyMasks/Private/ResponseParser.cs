/*
 * Interprets the text replies of the privacy mask CGI. All three parse methods reject a null reply
 * and use TryParseErrorMessage to detect an "Error:" prefix, but only action replies turn that
 * into a failed result; the list parsers throw. Action replies must be empty or an error, list
 * replies are read line by line with a regular expression, and pixel-based list replies are
 * deserialized from JSON with Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using IxtaLin.PrivacyMasks.Responses;
using Newtonsoft.Json;

namespace IxtaLin.PrivacyMasks.Private
{
	internal class ResponseParser : IResponseParser
	{
		/// <summary>
		/// Multiline lets ^ and $ match at each line, and \r before $ requires CRLF endings, so "1:
		/// Door\r\n2: Window\r\n" yields (1, "Door") and (2, "Window") while lines ending in a bare
		/// LF are not matched.
		/// </summary>
		private static readonly Regex ListQueryOneMaskRegex = new Regex(
			"^(?<id>\\d+): (?<name>.*)\\r$",
			PrivacyMaskRegexOptions);

		/// <summary>
		/// The prefix test is ordinal, so "error:" in lower case is not treated as an error.
		/// </summary>
		private const string BeginningOfErrorMessage = "Error:";

		/// <summary>
		/// <see cref="RegexOptions" /> to use for parsing privacy masks.
		/// </summary>
		private const RegexOptions PrivacyMaskRegexOptions =
			RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant;

		public PrivacyMaskResult ParseActionResponse(string response)
		{
			if (response == null)
			{
				throw new BranenorProtocolException("Cannot parse a null response", null);
			}

			// After the null check only the empty string reaches here, and an empty reply counts
			// as success.
			if (string.IsNullOrEmpty(response))
			{
				return new PrivacyMaskResult(true, null);
			}

			string errorMessage;

			if (TryParseErrorMessage(response, out errorMessage))
			{
				return new PrivacyMaskResult(false, errorMessage);
			}

			// Any other non-empty reply, even one that looks positive, is treated as a protocol
			// error.
			string message = string.Format(
				CultureInfo.InvariantCulture,
				"Response has invalid format: {0}",
				response);
			throw new BranenorProtocolException(message, null);
		}

		public IEnumerable<PrivacyMaskName> ParseListQueryResponse(string response)
		{
			if (response == null)
			{
				throw new BranenorProtocolException("Cannot parse a null response", null);
			}

			string errorMessage;

			if (TryParseErrorMessage(response, out errorMessage))
			{
				throw new BranenorProtocolException(errorMessage, null);
			}

			var list = new List<PrivacyMaskName>();

			// A reply with no matching lines gives an empty list rather than an error.
			var privacyMaskMatch = ListQueryOneMaskRegex.Match(response);

			while (privacyMaskMatch.Success)
			{
				string idString = privacyMaskMatch.Groups["id"].Value;
				string name = privacyMaskMatch.Groups["name"].Value;
				int id;
				// The regex already requires digits, so this fails when the number is out of int
				// range, e.g. "99999999999".
				if (!int.TryParse(idString, out id))
				{
					string message = string.Format(
						CultureInfo.InvariantCulture,
						"Response has invalid format: {0}",
						privacyMaskMatch.Value);
					throw new BranenorProtocolException(message, null);
				}

				list.Add(new PrivacyMaskName(id, name));
				privacyMaskMatch = privacyMaskMatch.NextMatch();
			}

			return list;
		}

		public IEnumerable<PixelBasedPrivacyMaskListItem> ParseListPxQueryResponse(string response)
		{
			if (response == null)
			{
				throw new BranenorProtocolException("Cannot parse a null response", null);
			}

			if (TryParseErrorMessage(response, out string errorMessage))
			{
				throw new BranenorProtocolException(errorMessage, null);
			}

			try
			{
				var pixelBasedPrivacyMaskList = JsonConvert.DeserializeObject<PixelBasedPrivacyMaskList>(response);
				// A reply whose mask list is missing or null becomes an empty list, so callers
				// never receive null from this branch.
				return pixelBasedPrivacyMaskList.PrivacyMasks ?? new List<PixelBasedPrivacyMaskListItem>();
			}
			catch (JsonException e)
			{
				string message = string.Format(
					CultureInfo.InvariantCulture,
					"Could not deserialize response: {0}",
					response);
				throw new BranenorProtocolException(message, e);
			}
		}

		private static bool TryParseErrorMessage(string response, out string errorMessage)
		{
			if (response.StartsWith(BeginningOfErrorMessage, StringComparison.Ordinal))
			{
				// Text after the prefix is trimmed, e.g. "Error: name exists\r\n" gives "name
				// exists".
				errorMessage = response.Substring(BeginningOfErrorMessage.Length).Trim();
				return true;
			}

			errorMessage = null;
			return false;
		}
	}
}
