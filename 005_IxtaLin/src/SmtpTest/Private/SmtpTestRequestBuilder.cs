/*
 * Maps every SmtpTestData property to exactly one name-value pair sent to smtptest.cgi, covering
 * both the main account values and the Pop-prefixed ones.
 */
using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace IxtaLin.SmtpTest.Private
{
    internal class SmtpTestRequestBuilder : ISmtpTestRequestBuilder
    {
        public NameValueCollection MakeEmailTestRequest(SmtpTestData emailTestData)
        {
            Parameter.RequiresNotNull(emailTestData, nameof(emailTestData));

            // Strings are added as given, null included. The ints and the flag use the invariant
            // culture, so a PopPort of 110 becomes 110 and ValidateServerCertificate becomes True
            // or False. Keys do not match property names; for example, LogOn goes under user and
            // Host under mailserver.
            return new NameValueCollection
            {
                {"from", emailTestData.EmailFrom},
                {"pass", emailTestData.Password},
                {"to", emailTestData.EmailTo},
                
                {"subject", emailTestData.Subject},
                {"body", emailTestData.Message},
                {"user", emailTestData.LogOn},
                {"popuser", emailTestData.PopLogOn},
                {"mailserver", emailTestData.Host},
                {"poppass", emailTestData.PopPassword},
                {"popserver", emailTestData.PopHost},
                {"encryption", emailTestData.Encryption},
                {"popport", emailTestData.PopPort.ToString(CultureInfo.InvariantCulture)},
                {"validatecert", emailTestData.ValidateServerCertificate.ToString(CultureInfo.InvariantCulture)},
                {"port", emailTestData.Port.ToString(CultureInfo.InvariantCulture)}
            };
        }
    }
}
