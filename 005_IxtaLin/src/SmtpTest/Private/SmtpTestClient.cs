/*
 * Asks a device to send a test email. The request builder turns SmtpTestData into name-value
 * pairs, the CGI client fetches smtptest.cgi with them through GetStringAsync, and ParseResult
 * checks the text that comes back. A blank reply is logged as a warning and thrown as a
 * BranenorProtocolException. Any other reply, including one that describes a failure in words, is
 * returned unchanged to the caller.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.SmtpTest.Private
{
    internal class SmtpTestClient : ISmtpTestClient
    {
        private readonly ICgiClient cgiClient;
        private readonly ISmtpTestRequestBuilder smtpTestRequestBuilder;
        
        public SmtpTestClient(ICgiClient cgiClient, ISmtpTestRequestBuilder smtpTestRequestBuilder)
        {
            this.cgiClient = cgiClient;
            this.smtpTestRequestBuilder = smtpTestRequestBuilder;
        }
        
        public async Task<string> TestSmtpConfigurationAsync(BranenorDevice device, SmtpTestData smtpTestData, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(smtpTestData, nameof(smtpTestData));
            
            var request = smtpTestRequestBuilder.MakeEmailTestRequest(smtpTestData);
            var result = await cgiClient.GetStringAsync(device, "/telvonex-cgi/smtptest.cgi", request, ct);
            
            return ParseResult(device, result);
        }

        private static string ParseResult(BranenorDevice device, string result)
        {
            // Null, empty and whitespace-only text all count as failure.
            if (string.IsNullOrWhiteSpace(result))
            {
                Log.Warn("Failed to send email. Error. {0}", device);
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed sending email from {0}", device));
            }
            
            return result;
        }
    }
}
