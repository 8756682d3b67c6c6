/*
 * Exchanges a user name and password for OAuth token credentials by posting them to one of three
 * login resource paths through the injected JSON client. Each public method checks its arguments,
 * builds the same request shape with BuildRequestData, posts it with the general HttpTimeout and
 * rejects a reply whose token or secret is blank. The user agent sits in a static field set by the
 * constructor, so every instance shares it and the most recent construction decides the header all
 * of them send.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Telvonex.Core.Contracts;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Telvonex.Web.WebService;
using JetBrains.Annotations;

namespace Telvonex.Web.Unil.Private
{
    internal class OAuthDeviceSignIn : IDeviceSignIn
    {
        private const string ErrorMessageFormat = "Response when signing in Device on OAuth was invalid: {0}";

        private static readonly CompositeFormat ErrorMessageCompositeFormat = CompositeFormat.Parse(ErrorMessageFormat);

        private readonly IAccwsJsonClient accwsJsonClient;
        /// <summary>
        /// Static and overwritten by each constructor; BuildRequestData reads it for the User-Agent
        /// header.
        /// </summary>
        private static string userAgent;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthDeviceSignIn"/> class.
        /// </summary>
        /// <param name="accwsJsonClient">
        /// The Accws Json Client.
        /// </param>
        /// <param name="webUserAgentConfiguration">
        /// The Web User Agent Configuration.
        /// </param>
        public OAuthDeviceSignIn(IAccwsJsonClient accwsJsonClient, IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.accwsJsonClient = accwsJsonClient;
            // Must run before any sign-in, because BuildRequestData takes the header value from
            // this field.
            userAgent = webUserAgentConfiguration.GetUserAgent();
        }

        /// <summary>
        /// Orders tokens from server.
        /// </summary>
        /// <param name="deviceUserName">The device user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// OAuth credentials.
        /// </returns>
        /// <exception cref="TelvonexWebProtocolException"></exception>
        public async Task<OAuthCredentials> SignInDeviceAsync([NotNull] string deviceUserName, [NotNull] string password, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceUserName);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            RequestData<OAuthDeviceSignInCredentials> data = BuildRequestData(deviceUserName, password);

            // HttpTimeout is read at call time, so a change to HttpTimeoutConfiguration applies to
            // the next sign-in; nothing here catches exceptions from the client, so they reach the
            // caller unchanged.
            var loginResponse = await accwsJsonClient.PostAsync<OAuthDeviceSignInCredentials, OAuthDeviceLoginJsonResponse>(
                data, 
                TelvonexResourcePaths.DeviceOAuthLogin, 
                HttpTimeoutConfiguration.HttpTimeout, 
                ct);

            // A blank token or secret counts as a protocol failure; formatting loginResponse uses
            // its ToString, which masks the secret, so the message shows only the token.
            if (string.IsNullOrWhiteSpace(loginResponse.Secret) || string.IsNullOrWhiteSpace(loginResponse.Token))
            {
                throw new TelvonexWebProtocolException(string.Format(CultureInfo.InvariantCulture, ErrorMessageCompositeFormat, loginResponse));
            }

            return new OAuthCredentials(loginResponse.Token, loginResponse.Secret);
        }

        /// <summary>
        /// Orders tokens from server.
        /// </summary>
        /// <param name="serverUserName">The upload server user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// OAuth credentials.
        /// </returns>
        /// <exception cref="TelvonexWebProtocolException"></exception>
        public async Task<OAuthCredentials> SignInRalnonoServerAsync([NotNull] string serverUserName, [NotNull] string password, CancellationToken ct)
        {
            // Same flow as SignInDeviceAsync; only the login path differs.
            Parameter.RequiresNotNullOrWhiteSpace(serverUserName);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            var data = BuildRequestData(serverUserName, password);

            var loginResponse = await accwsJsonClient.PostAsync<OAuthDeviceSignInCredentials, OAuthDeviceLoginJsonResponse>(
                data, 
                TelvonexResourcePaths.RalnonoServerOAuthLogin, 
                HttpTimeoutConfiguration.HttpTimeout, 
                ct);

            if (string.IsNullOrWhiteSpace(loginResponse.Secret) || string.IsNullOrWhiteSpace(loginResponse.Token))
            {
                throw new TelvonexWebProtocolException(string.Format(CultureInfo.InvariantCulture, ErrorMessageCompositeFormat, loginResponse));
            }

            return new OAuthCredentials(loginResponse.Token, loginResponse.Secret);
        }

        /// <summary>
        /// Orders tokens from server.
        /// </summary>
        /// <param name="userName">The upload client user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// OAuth credentials.
        /// </returns>
        /// <exception cref="TelvonexWebProtocolException"></exception>
        public async Task<OAuthCredentials> SignInRalnonoClientAsync([NotNull] string userName, [NotNull] string password, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(userName);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            // Only the client sign-in URL-encodes the credentials before they go into the body;
            // for example UrlEncode turns "a b&c" into "a+b%26c", and that encoded form is what
            // the server receives.
            string encodedUserName = HttpUtility.UrlEncode(userName);
            string encodedPassword = HttpUtility.UrlEncode(password);

            // The inputs passed the white-space checks, so the encoded values are non-null and
            // meet the null checks in OAuthDeviceSignInCredentials.
            var data = BuildRequestData(encodedUserName, encodedPassword);

            var loginResponse = await accwsJsonClient.PostAsync<OAuthDeviceSignInCredentials, OAuthDeviceLoginJsonResponse>(
                data, 
                TelvonexResourcePaths.RalnonoClientOAuthLogin,
                HttpTimeoutConfiguration.HttpTimeout, 
                ct);

            if (string.IsNullOrWhiteSpace(loginResponse.Secret) || string.IsNullOrWhiteSpace(loginResponse.Token))
            {
                throw new TelvonexWebProtocolException(string.Format(CultureInfo.InvariantCulture, ErrorMessageCompositeFormat, loginResponse));
            }

            return new OAuthCredentials(loginResponse.Token, loginResponse.Secret);
        }

        /// <summary>
        /// Builds a request with a single User-Agent header and the credentials as its body; the
        /// parameter is named for devices, but all three sign-ins call it.
        /// </summary>
        private static RequestData<OAuthDeviceSignInCredentials> BuildRequestData(string deviceUserName, string password)
        {
            return new RequestData<OAuthDeviceSignInCredentials>(
                new List<RequestHeader> { new RequestHeader("User-Agent", userAgent) },
                new OAuthDeviceSignInCredentials(deviceUserName, password));
        }
    }
}
