/*
 * Fetches the firmware product list and downloads firmware images over two routes: an OAuth route
 * for TokenCredentials, and a CGI route for NetworkCredential whose user name and MD5 password
 * hash travel in the query string. List requests POST through IWebTaskClient and pass the response
 * text to IFirmwareInfoParser. Downloads funnel through one private method that streams into a
 * caller's stream and maps transport exceptions to the service's own exception types. The user
 * agent is held in a static field that each constructor call sets and every request reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Web;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using MemoryStream = System.IO.MemoryStream;

namespace Telvonex.Web.FirmwareLegacy.Private
{
    [Obsolete("Use the new Firmware API instead")]
    internal class FirmwareService : IFirmwareService
    {
        private const string BoxDescFilePath = "/thinwzrd/boxdesc.xml";
        /// <summary>
        /// Formatted with the CGI host path, the hex MD5 of the password, the URL-encoded user name
        /// and a file path appended after /pub_soft, so BoxDescFilePath yields
        /// u=/pub_soft/thinwzrd/boxdesc.xml.
        /// </summary>
        private const string DownloadUrl = "{0}?p={1}&e={2}&u=/pub_soft{3}";

        private readonly ISigningService signingService;
        private readonly IWebTaskClient webTaskClient;
        private readonly IFirmwareInfoParser firmwareInfoParser;
        private readonly ITelvonexFirmwareHosts telvonexFirmwareHosts;

        /// <summary>
        /// Static, so every instance shares it: the most recent constructor call wins, and the
        /// static BuildRequestHeaders overload can read it without an instance.
        /// </summary>
        private static string userAgent;

        public FirmwareService(ISigningService signingService, IWebTaskClient webTaskClient,
            IFirmwareInfoParser firmwareInfoParser, IWebUserAgentConfiguration webUserAgentConfiguration, ITelvonexFirmwareHosts telvonexFirmwareHosts)
        {
            this.signingService = signingService;
            this.webTaskClient = webTaskClient;
            this.firmwareInfoParser = firmwareInfoParser;
            this.telvonexFirmwareHosts = telvonexFirmwareHosts;
            userAgent = webUserAgentConfiguration.GetUserAgent();
        }

        public async Task<IEnumerable<Product>> GetAllProductsAsync(TokenCredentials credentials, CancellationToken ct)
        {
            Log.Info("Get product firmware list.");
            try
            {
                // The request goes to the https form of the host path, while BuildRequestHeaders
                // signs the http form of the same path as POST; the body is empty.
                var requestData = new RequestData(WebService.TelvonexEndpoints.OnHost(new Uri("https" + telvonexFirmwareHosts.BoxDescOAuthHostPath)), BuildRequestHeaders(credentials, telvonexFirmwareHosts.BoxDescOAuthHostPath), string.Empty);
                var result = await webTaskClient.PostStringAsync(requestData, ct);
                return firmwareInfoParser.Parse(result);
            }
            catch (HttpTimeoutException ex)
            {
                // Only timeouts become NoContactWebException; any other failure from the post or
                // the parser propagates unchanged.
                Log.Warn("Could not get list of product firmwares. {0}", ex);
                throw new NoContactWebException("Could not get list of product firmware list.", ex);
            }
        }

        public async Task<IEnumerable<Product>> GetAllProductsAsync(NetworkCredential credentials, CancellationToken ct)
        {
            Log.Info("Get product firmware list.");
            try
            {
                // For example, user name "a b" is encoded as "a+b" by UrlEncode, and the password
                // becomes 32 lowercase hex characters.
                var url = string.Format(CultureInfo.InvariantCulture, DownloadUrl, telvonexFirmwareHosts.BoxDescCgiHostPath,
                    GetMd5(credentials.Password), HttpUtility.UrlEncode(credentials.UserName), BoxDescFilePath);

                // No Authorization header is sent here, since the credentials already travel in
                // the query string.
                var requestData = new RequestData(new Uri(url), BuildRequestHeaders(), string.Empty);
                var result = await webTaskClient.PostStringAsync(requestData, ct);
                return firmwareInfoParser.Parse(result);
            }
            catch (HttpTimeoutException ex)
            {
                Log.Warn("Could not get list of product firmwares. {0}", ex);
                throw new NoContactWebException("Could not get list of product firmware list.", ex);
            }
        }

        public async Task<IEnumerable<Product>> GetProductsAsync(TokenCredentials credentials, IEnumerable<string> productNames, CancellationToken ct)
        {
            Log.Info("Get product firmware list for: " + string.Join(", ", productNames));
            // Names must match exactly and case-sensitively, and an empty productNames gives an
            // empty list. productNames is enumerated once per product, so a lazy sequence is
            // re-run each time.
            return (await GetAllProductsAsync(credentials, ct)).Where(p => productNames.Any(name => name == p.Name)).ToList();
        }

        public Task<Stream> DownloadFirmwareAsync(TokenCredentials credentials, FirmwareInfo firmwareInfo, CancellationToken ct)
        {
            // Supplies a no-op progress callback so that the overloads with and without progress
            // reporting share one path.
            return DownloadFirmwareAsync(credentials, firmwareInfo, progress => { }, ct);
        }

        public async Task<Stream> DownloadFirmwareAsync(TokenCredentials credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct)
        {
            // The MemoryStream is filled by the stream-based overload and then handed to the
            // caller, who owns it and must dispose it.
            var destinationStream = new MemoryStream();
            await DownloadFirmwareAsync(destinationStream, credentials, firmwareInfo, downloadTaskProgressAction, ct);
            return destinationStream;
        }

        public async Task<Stream> DownloadFirmwareAsync(NetworkCredential credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct)
        {
            var destinationStream = new MemoryStream();
            await DownloadFirmwareAsync(destinationStream, credentials, firmwareInfo, downloadTaskProgressAction, ct);
            return destinationStream;
        }

        public Task<Stream> DownloadFirmwareAsync(NetworkCredential credentials, FirmwareInfo firmwareInfo, CancellationToken ct)
        {
            return DownloadFirmwareAsync(credentials, firmwareInfo, progress => { }, ct);
        }

        public async Task DownloadFirmwareAsync(Stream destinationStream, TokenCredentials credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct)
        {
            // FirmwareDownloadOAuthHostPath is a format string whose {0} receives the firmware
            // path.
            var baseUrl = string.Format(CultureInfo.InvariantCulture, telvonexFirmwareHosts.FirmwareDownloadOAuthHostPath, firmwareInfo.DownloadFirmwarePath);
            var secureUrl = WebService.TelvonexEndpoints.OnHost(new Uri("https" + baseUrl));
            // As with the list request, the data is fetched from the https URL, but the OAuth
            // signature is computed for the http form with GET.
            await DownloadFirmwareAsync(destinationStream, secureUrl, GetOauthHeader(credentials, new Uri("http" + baseUrl), HttpMethod.Get), firmwareInfo, downloadTaskProgressAction, ct);
        }

        public async Task DownloadFirmwareAsync(Stream destinationStream, NetworkCredential credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct)
        {
            var url = string.Format(CultureInfo.InvariantCulture, DownloadUrl, telvonexFirmwareHosts.BoxDescCgiHostPath,
                GetMd5(credentials.Password), HttpUtility.UrlEncode(credentials.UserName), firmwareInfo.DownloadFirmwarePath);

            // A null authentication header is passed because the query string already carries the
            // credentials.
            await DownloadFirmwareAsync(destinationStream, new Uri(url), null, firmwareInfo, downloadTaskProgressAction, ct);
        }

        private async Task DownloadFirmwareAsync(Stream destinationStream, Uri downloadUrl, string authenticationHeader, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct)
        {
            Log.Info("Download firmware: {0}", firmwareInfo.DownloadFirmwarePath);
            try
            {
                // Passes the firmware-specific timeout setting and forwards the progress callback
                // and the cancellation token.
                await webTaskClient.DownloadDataAsync(destinationStream, downloadUrl, userAgent, authenticationHeader,
                    downloadTaskProgressAction, ct, HttpTimeoutConfiguration.HttpFirmwareDownloadTimeout);
            }
            catch (HttpTimeoutException ex)
            {
                // The catch clauses are tried in order: timeouts become NoContactWebException,
                // other WebExceptions become TelvonexWebException, and IOExceptions become
                // TelvonexWebProtocolException, each keeping the original as its inner exception.
                // Cancellation is not caught.
                Log.Warn("Could not download firmware: {0}. {1}", firmwareInfo.DownloadFirmwarePath, ex);
                throw new NoContactWebException("Could not download firmware.", ex);
            }
            catch (WebException ex)
            {
                Log.Warn("Could not download firmware: {0}. {1}", firmwareInfo.DownloadFirmwarePath, ex);
                throw new TelvonexWebException("Could not download firmware.", ex);
            }
            catch (IOException ex)
            {
                Log.Warn("Could not download firmware: {0}. {1}", firmwareInfo.DownloadFirmwarePath, ex);
                throw new TelvonexWebProtocolException("Could not create stream from download result", ex);
            }
        }

        private static string GetMd5(string password)
        {
            // ASCIIEncoding turns each non-ASCII character into '?', so such passwords hash as if
            // those characters were '?'; a null password throws.
            var pwdBytes = new ASCIIEncoding().GetBytes(password);
            byte[] hash;
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                hash = md5.ComputeHash(pwdBytes);
            }

            var hashString = new StringBuilder();
            foreach (var t in hash)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits (byte 10 gives "0a"),
                // for 32 characters in all.
                hashString.Append(t.ToString("x2", CultureInfo.InvariantCulture));
            }

            return hashString.ToString();
        }

        private string GetOauthHeader(TokenCredentials credentials, Uri url, HttpMethod httpMethod)
        {
            // The URL passes through OnHost before signing, and both the client credentials and
            // the token itself go into the signing request.
            var request = signingService.CreateSigningRequest(httpMethod, WebService.TelvonexEndpoints.OnHost(url), credentials.ClientCredentials, credentials);
            return request.GetAuthorizationHeader();
        }

        private IList<RequestHeader> BuildRequestHeaders(TokenCredentials credentials, string uri)
        {
            // Signs with POST because both list requests are posts.
            var authenticationHeader = GetOauthHeader(credentials, new Uri("http" + uri), HttpMethod.Post);
            return new[]
            {
                new RequestHeader("User-Agent", userAgent),
                new RequestHeader("Authorization", authenticationHeader)
            };
        }

        private static IList<RequestHeader> BuildRequestHeaders()
        {
            // Only the user agent is sent, because the CGI route needs no Authorization header.
            return new[] {new RequestHeader("User-Agent", userAgent)};
        }
    }
}
