/*
 * Reads email, first name and last name from a user description XML document. Each field is the
 * value of the first element anywhere in the document whose local name matches, ignoring case and
 * namespace prefix. Email is mandatory; the two names may come back empty.
 */
namespace Telvonex.Web.Account.Private;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Logging;

internal class UserInfoParser : IUserInfoParser
{
    private const string Email = "email";
    private const string FirstName = "firstname";
    private const string LastName = "lastname";

    public UserInfo Parse(string userDescriptionXml)
    {
        try
        {
            var doc = XDocument.Parse(userDescriptionXml);
            var email = GetElementValue(doc.Descendants(), Email);
            // A missing email element yields an empty string through GetElementValue's fallback,
            // so a missing email and a blank email both throw here.
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new TelvonexWebException("No email address found in response.", null);
            }

            var firstName = GetElementValue(doc.Descendants(), FirstName);
            var lastName = GetElementValue(doc.Descendants(), LastName);

            return new(email, firstName, lastName);
        }
        catch (XmlException exception)
        {
            // Logs the full input, then rethrows the original XmlException unchanged; the
            // missing-email exception is not caught by this handler.
            Log.Warn("Could not parse xml: {0}, Error: {1}", userDescriptionXml, exception);
            throw;
        }
    }

    private static string? GetElementValue(IEnumerable<XElement> elements, string name)
    {
        // When no element matches, a new empty element is used, whose Value is an empty string, so
        // the result is never null; for example, <EMAIL>a@b</EMAIL> matches "email" and gives
        // "a@b".
        return (elements.FirstOrDefault(element => string.Equals(element.Name.LocalName, name, StringComparison.OrdinalIgnoreCase)) ?? new XElement(name)).Value;
    }
}
