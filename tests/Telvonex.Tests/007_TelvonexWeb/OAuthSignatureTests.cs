/*
 * Checks HMAC-SHA1 OAuth signing and the SOAP fault parser against fixed inputs. The signing test
 * injects a fixed timestamp and nonce through FixedTimeStamp and FixedNonce, so SigningService
 * yields the same signature and Authorization header on every run. The second test calls
 * SignatureService directly with a ready-made parameter string. The fault test feeds
 * SoapErrorParser a SOAP 1.2 envelope with two nested subcodes, then input that is not a fault or
 * not well-formed XML.
 */
using System.ServiceModel;
using Telvonex.Web.OAuth;
using Telvonex.Web.OAuth.Private;
using Telvonex.Web.WebService.ExceptionHandling;
using Xunit;

namespace Telvonex.Tests.Web
{
    public class OAuthSignatureTests
    {
        /// <summary>
        /// Consumer and token key and secret pairs shared by both signing tests; the token carries
        /// the consumer.
        /// </summary>
        private static readonly ClientCredentials Consumer = new("dpx95u4j0o4d8s18", "kd24iq12o263ja94");
        private static readonly TokenCredentials Token = new("nnpp935s01sl7vtp", "pfsferu6ol9j7j98", Consumer);

        [Fact]
        public void SignedRequestMatchesTheOAuthCore10AppendixAExample()
        {
            var signing = new SigningService(new FixedTimeStamp("1191242096"), new FixedNonce("kllo9940pd9333jh"), new OAuthUrlService(),
                                             new SignatureService(new OAuthUrlService()));

            var request = signing.CreateSigningRequest(HttpMethod.Get, new Uri("http://photos.example.net/photos?file=vacation.jpg&size=original"), Consumer, Token);

            // Here the signature is kept percent-encoded (%2B, %2F and %3D for +, / and =), unlike
            // the raw Base64 that GenerateSignature returns below.
            Assert.Equal("tR3%2BTy81lMeYAr%2FFid0kMTYa%2FWM%3D", request.Signature);
            Assert.Contains("oauth_token=\"nnpp935s01sl7vtp\"", request.GetAuthorizationHeader());
            // The header must open with the OAuth scheme followed by the consumer key as its first
            // parameter.
            Assert.StartsWith("OAuth oauth_consumer_key=\"dpx95u4j0o4d8s18\",", request.GetAuthorizationHeader());
        }

        [Fact]
        public void SignatureMatchesTheRfc5849Example()
        {
            // The parameters come already sorted by name and joined with &, the normalized form
            // the signature is computed over.
            const string parameters = "file=vacation.jpg&oauth_consumer_key=dpx95u4j0o4d8s18&oauth_nonce=chapoH&oauth_signature_method=HMAC-SHA1" +
                                      "&oauth_timestamp=137131202&oauth_token=nnpp935s01sl7vtp&size=original";

            var signature = new SignatureService(new OAuthUrlService())
                .GenerateSignature(HttpMethod.Get, new Uri("http://photos.example.net/photos"), Consumer, Token, parameters);

            Assert.Equal("MdpQcU8iPSUjWoN/UDMsK2sui9I=", signature);
        }

        [Fact]
        public void SoapFaultKeepsItsReasonAndNestedCodes()
        {
            const string fault = "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\"><s:Body><s:Fault>" +
                                 "<s:Code><s:Value>Sender</s:Value><s:Subcode><s:Value>Auth</s:Value><s:Subcode><s:Value>Expired</s:Value></s:Subcode></s:Subcode></s:Code>" +
                                 "<s:Reason><s:Text xml:lang=\"en\">Token expired</s:Text></s:Reason></s:Fault></s:Body></s:Envelope>";

            var exception = SoapErrorParser.Parse(fault);

            Assert.Equal("Token expired", exception.Message);
            Assert.Equal("Expired", exception.Code.SubCode.SubCode.Name);
            // Non-fault XML and malformed XML both give null instead of an exception.
            Assert.Null(SoapErrorParser.Parse("<not-a-fault/>"));
            Assert.Null(SoapErrorParser.Parse("<broken"));
        }

        private class FixedTimeStamp(string value) : ITimeStampGenerator
        {
            public string GenerateTimeStamp() => value;
        }

        private class FixedNonce(string value) : INonceGenerator
        {
            public string GenerateNonce() => value;
        }
    }
}
