/*
 * Fetches the signed-in user's account details over HTTP and turns them into a UserInfo.
 * GetUserInfoAsync asks the signing service for a signed POST request against one address. It then
 * posts an empty body to a second address, with that signature in the Authorization header, and
 * hands the response text to the parser. XML, cancellation, timeout and general web failures are
 * re-wrapped as UserAccountWebException, so callers handle one type for those four cases.
 */
namespace Telvonex.Web.Account.Private;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Xml;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

internal class UserClient : IUserClient
{
    /// <summary>
    /// The signature is computed over this http address, while the request goes to the https
    /// address on the next line; each string is set on its own, so changing one does not change the
    /// other.
    /// </summary>
    private static readonly string SignatureBaseUrl = WebService.TelvonexEndpoints.OnHost("http://www.vendor.example/core/ci/myname_xml.php");
    private static readonly string UserInfoUrl = WebService.TelvonexEndpoints.OnHost("https://www.vendor.example/core/ci/myname_xml.php");
    private const string UserAgentHeader = "User-Agent";
    private const string AuthorizationRequestHeader = "Authorization";

    private readonly ISigningService signingService;
    private readonly IWebTaskClient webTaskClient;
    private readonly IUserInfoParser userInfoParser;
    /// <summary>
    /// Static, so every UserClient instance shares one value, overwritten by whichever constructor
    /// ran last.
    /// </summary>
    private static string userAgent;

    public UserClient(ISigningService signingService, IWebTaskClient webTaskClient, IUserInfoParser userInfoParser, IWebUserAgentConfiguration webUserAgentConfiguration)
    {
        this.signingService = signingService;
        this.webTaskClient = webTaskClient;
        this.userInfoParser = userInfoParser;
        userAgent = webUserAgentConfiguration.GetUserAgent();
    }

    public async Task<UserInfo> GetUserInfoAsync(TokenCredentials credentials, CancellationToken ct)
    {
        // Built before the try block, so any exception thrown by the signing service is not
        // wrapped in UserAccountWebException.
        var request = signingService.CreateSigningRequest(HttpMethod.Post, new Uri(SignatureBaseUrl), credentials.ClientCredentials, credentials);

        // Declared outside the try so the XmlException handler can quote the raw response; it
        // stays empty if the exception came before the post returned.
        var response = string.Empty;
        try
        {
            // The body is an empty string; the request carries only the two headers from
            // BuildRequestHeaders.
            var requestData = new RequestData(new Uri(UserInfoUrl), BuildRequestHeaders(request), string.Empty);
            response = await webTaskClient.PostStringAsync(requestData, ct);
            var userInfo = userInfoParser.Parse(response);
            return userInfo;
        }
        catch (XmlException exception)
        {
            // Invariant culture keeps the message independent of the current locale; the whole
            // response body is embedded in it.
            var messageAsNotLocalized = string.Format(CultureInfo.InvariantCulture, "Could not get user information. Invalid Xml: {0}", response);
            throw new UserAccountWebException(messageAsNotLocalized, exception);
        }
        catch (OperationCanceledException exception)
        {
            // Cancellation through ct is reported as UserAccountWebException with the original as
            // inner exception, not rethrown as OperationCanceledException.
            throw new UserAccountWebException("Could not get user information.", exception);
        }
        catch (HttpTimeoutException exception)
        {
            throw new UserAccountWebException("Could not get user information.", exception);
        }
        catch (TelvonexWebException exception)
        {
            // Also catches the parser's missing-email TelvonexWebException and wraps it again.
            throw new UserAccountWebException("Could not get user information.", exception);
        }
    }

    /// <summary>
    /// Builds a new list on each call, from the shared user agent and the Authorization value taken
    /// from the signing request.
    /// </summary>
    private static List<RequestHeader> BuildRequestHeaders(SignatureRequest signingRequest)
    {
        return new List<RequestHeader>
        {
            new(UserAgentHeader, userAgent),
            new(AuthorizationRequestHeader, signingRequest.GetAuthorizationHeader())
        };
    }
}
