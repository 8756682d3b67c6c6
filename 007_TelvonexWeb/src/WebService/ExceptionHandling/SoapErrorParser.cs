/*
 * Reads a SOAP 1.2 fault document and rebuilds it as a FaultException whose code chain mirrors up
 * to three nested Code and Subcode levels, and whose reason is the first Reason Text.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using System.Xml.Linq;

namespace Telvonex.Web.WebService.ExceptionHandling
{
    /// <summary>
    /// Provides an interface for parsing SOAP error xml.
    /// </summary>
    internal static class SoapErrorParser
    {
        /// <summary>
        /// The names use XName's {namespace}local form, so lookups match only elements in the SOAP
        /// 1.2 envelope namespace.
        /// </summary>
        private const string SoapNamespace = "{http://www.w3.org/2003/05/soap-envelope}";
        private const string Fault = SoapNamespace + "Fault";
        private const string Code = SoapNamespace + "Code";
        private const string SubCode = SoapNamespace + "Subcode";
        private const string Value = SoapNamespace + "Value";
        private const string Reason = SoapNamespace + "Reason";
        private const string Text = SoapNamespace + "Text";

        /// <summary>
        /// Parses the specified SOAP error.
        /// </summary>
        /// <param name="soapErrorXml">The error XML.</param>
        internal static FaultException Parse(string soapErrorXml)
        {
            try
            {
                // Descendants finds Fault at any depth; each part takes the text of the first
                // matching element or an empty string, so a missing element never throws.
                var result = from faultItem in XDocument.Parse(soapErrorXml).Descendants(Fault)
                             select new
                             {
                                 Code = GetValueOrDefault(faultItem.Elements(Code).Elements(Value)),
                                 SubCode = GetValueOrDefault(faultItem.Elements(Code).Elements(SubCode).Elements(Value)),
                                 SubSubCode = GetValueOrDefault(faultItem.Elements(Code).Elements(SubCode).Elements(SubCode).Elements(Value)),
                                 Reason = GetValueOrDefault(faultItem.Elements(Reason).Elements(Text)),
                             };

                // Only the first Fault is used, and FirstOrDefault evaluates only that one.
                var firstResult = result.FirstOrDefault();

                if (firstResult == null)
                {
                    // No Fault element means the XML is not a SOAP fault; ExceptionConverter then
                    // keeps its original exception.
                    return null;
                }

                FaultCode faultCode;

                // The deepest non-blank level decides the shape: Code Sender with Subcode A and a
                // nested Subcode B builds Sender, then A, then B; with Code alone the FaultCode
                // has no subcode.
                if (!string.IsNullOrWhiteSpace(firstResult.SubSubCode))
                {
                    var subSubCode = new FaultCode(firstResult.SubSubCode);
                    var subCode = new FaultCode(firstResult.SubCode, subSubCode);
                    faultCode = new FaultCode(firstResult.Code, subCode);
                }
                else if (!string.IsNullOrWhiteSpace(firstResult.SubCode))
                {
                    var subCode = new FaultCode(firstResult.SubCode);
                    faultCode = new FaultCode(firstResult.Code, subCode);
                }
                else
                {
                    faultCode = new FaultCode(firstResult.Code);
                }

                // The action argument is null.
                return new FaultException(
                    new FaultReason(firstResult.Reason),
                    faultCode,
                    null);
            }
            catch (XmlException)
            {
                // Malformed XML yields null instead of an exception; only XmlException is caught
                // here.
                return null;
            }
        }

        /// <summary>
        /// A null or empty sequence gives string.Empty; Value joins all the text inside the first
        /// element.
        /// </summary>
        private static string GetValueOrDefault(IEnumerable<XElement> elements)
        {
            var firestElement = elements?.FirstOrDefault();

            return firestElement != null ? firestElement.Value : string.Empty;
        }
    }
}
