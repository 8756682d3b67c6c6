namespace IxtaLin.Common.WebServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Used to parse a faulted response from a request/response exception
    /// </summary>
    internal static class SoapErrorParser
    {
        /// <summary>
        /// The expanded-name form "{ns}local" lets these strings be converted directly to XName for
        /// SOAP 1.2 element lookups.
        /// </summary>
        private const string SoapNamespace = "{http://www.w3.org/2003/05/soap-envelope}";

        private const string Fault = SoapNamespace + "Fault";
        private const string Code = SoapNamespace + "Code";
        private const string SubCode = SoapNamespace + "Subcode";
        private const string Value = SoapNamespace + "Value";
        private const string Reason = SoapNamespace + "Reason";
        private const string Text = SoapNamespace + "Text";

        /// <summary>
        /// Takes BRANENOR REST response FailCodes and parses them into a FaultException which is roughly what would be received from the web service
        /// eg. [FailCode]Blank User = RS0[FailCode]
        /// is transformed to and FaultException with
        /// Code: Sender
        /// Subcode: Action
        /// SubSubCode: BadUserName
        /// Reason: "The user parameter cannot be an empty string."
        /// </summary>
        /// <param name="soapErrorXml">BRANENOR REST response error</param>
        /// <returns>Web Service FaultException if the BRANENOR error response is valid</returns>
        internal static FaultException Parse(string soapErrorXml)
        {
            try
            {
                // Only the first Fault in the document is used; missing parts become empty strings
                // rather than nulls.
                var result = XDocument
                    .Parse(soapErrorXml).Descendants(Fault)
                    .Select(faultItem =>
                            new
                                {
                                    Code = GetValueOrDefault(faultItem.Elements(Code).Elements(Value)),
                                    SubCode = GetValueOrDefault(faultItem.Elements(Code).Elements(SubCode).Elements(Value)),
                                    SubSubCode = GetValueOrDefault(faultItem.Elements(Code).Elements(SubCode).Elements(SubCode).Elements(Value)),
                                    Reason = GetValueOrDefault(faultItem.Elements(Reason).Elements(Text))
                                }).FirstOrDefault();

                // A document without a SOAP 1.2 Fault returns null so the caller can keep its
                // original exception.
                if (result == null)
                {
                    return null;
                }

                FaultCode faultCode;

                // There is an Open issue in WCF where the FaultException used to wrap FaultCode's Code and SubCode 
                // only exists in SoapAction replacement, because it uses the subcodes as "Wild card" match, so it 
                // needs empty action, the default Action is then used instead
                // http://wcf.codeplex.com/workitem/5
                if (!string.IsNullOrWhiteSpace(result.SubSubCode))
                {
                    // The most deeply nested code found decides how many FaultCode levels are
                    // built; every namespace is left empty.
                    var subSubCode = new FaultCode(result.SubSubCode, string.Empty);
                    var subCode = new FaultCode(result.SubCode, string.Empty, subSubCode);
                    faultCode = new FaultCode(result.Code, string.Empty, subCode);
                }
                else if (!string.IsNullOrWhiteSpace(result.SubCode))
                {
                    var subCode = new FaultCode(result.SubCode, string.Empty);
                    faultCode = new FaultCode(result.Code, string.Empty, subCode);
                }
                else
                {
                    faultCode = new FaultCode(result.Code, string.Empty);
                }

                // The FaultReason uses the default culture; an empty reason text gives an empty
                // reason.
                return new FaultException(new FaultReason(result.Reason), faultCode, null);
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static string GetValueOrDefault(IEnumerable<XElement> elements)
        {
            var element = elements == null ? null : elements.FirstOrDefault();
            return element != null ? element.Value : string.Empty;
        }
    }
}
