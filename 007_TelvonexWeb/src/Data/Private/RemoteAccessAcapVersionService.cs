/*
 * Asks the account web service which version of the remote access application a device runs. The
 * request body carries the device serial and the client certificate's PEM text, Base64-encoded
 * from UTF-8. The headers carry the user agent and a client signature built from that serial and
 * certificate, and the request is POSTed with the token credentials. The returned string is first
 * parsed as a full Version; failing that, a plain digit string is taken as the major version, and
 * anything else raises AcapVersionException.
 */
namespace Telvonex.Web.Data.Private;

using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Web.Cryptography;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Telvonex.Web.SignatureBuilder;

internal class RemoteAccessAcapVersionService : IRemoteAccessAcapVersionService
{
    /// <summary>
    /// Matches only strings made entirely of ASCII digits, including the empty string, which
    /// int.TryParse then rejects.
    /// </summary>
    private const string ValidIntegers = @"^[0-9]*$";
    private const string AcapVersionUrl = "/1.0/Client/GetDeviceApplicationVersion";
    private const string UserAgentHeader = "User-Agent";
    private const string ClientSignatureHeader = "Client-Signature";

    private readonly IPublicKeyConverter publicKeyConverter;
    private readonly IClientSignatureBuilder clientSignatureBuilder;
    private readonly IAccwsJsonClient fallbackJsonClient;
    private readonly IWebUserAgentConfiguration webUserAgentConfiguration;

    public RemoteAccessAcapVersionService(IPublicKeyConverter publicKeyConverter, IClientSignatureBuilder clientSignatureBuilder, IAccwsJsonClient fallbackJsonClient, IWebUserAgentConfiguration webUserAgentConfiguration)
    {
        this.publicKeyConverter = publicKeyConverter;
        this.clientSignatureBuilder = clientSignatureBuilder;
        this.fallbackJsonClient = fallbackJsonClient;
        this.webUserAgentConfiguration = webUserAgentConfiguration;
    }

    public async Task<Version> GetVersionAsync(DeviceSerialNumber deviceSerialNumber, X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct)
    {
        Log.Info("Get remote access acap version for {0}", deviceSerialNumber);

        RequestData<AcapVersionRequest> request = BuildRequestData(deviceSerialNumber, clientCertificate);
        AcapVersionResponse acapVersion = await GetDeviceApplicationVersionAsync(request, credentials, ct);

        var hasParsedAcapVersion = Version.TryParse(acapVersion.AcapVersion, out Version? version);
        if (hasParsedAcapVersion)
        {
            return version!;
        }

        // Handles a bare number, for example "7", which becomes Version 7.0.
        return TryGetMajorVersion(acapVersion, deviceSerialNumber);
    }

    private static Version TryGetMajorVersion(AcapVersionResponse acapVersion, DeviceSerialNumber deviceSerialNumber)
    {
        // The regex rejects signs and spaces that int.TryParse alone would accept, such as " 7" or
        // "+7"; a digit string too large for int, such as "99999999999", fails TryParse and throws
        // below.
        if (acapVersion.AcapVersion != null && Regex.IsMatch(acapVersion.AcapVersion, ValidIntegers) && int.TryParse(acapVersion.AcapVersion, out var major))
        {
            return new Version(major, 0);
        }

        Log.Warn("Failed to parse the remote access acap version for: {0}", deviceSerialNumber);
        // Null, empty, non-numeric and out-of-range version strings all end here.
        throw new AcapVersionException("Failed to parse remote access acap version", null);
    }

    private async Task<AcapVersionResponse> GetDeviceApplicationVersionAsync(RequestData<AcapVersionRequest> request, TokenCredentials credentials, CancellationToken ct)
    {
        return await fallbackJsonClient.PostAsync<AcapVersionRequest, AcapVersionResponse>(request, AcapVersionUrl, credentials, HttpTimeoutConfiguration.HttpTimeout, ct);
    }

    private RequestData<AcapVersionRequest> BuildRequestData(DeviceSerialNumber deviceSerialNumber, X509Certificate2 clientCertificate)
    {
        // The converter writes the whole certificate as PEM, so this text is the full certificate
        // and not a bare key.
        string clientPublicKey = publicKeyConverter.GetKeyInPemFormat(clientCertificate);
        // The signature header is derived from the same serial and certificate that go into the
        // body.
        string clientSignature = clientSignatureBuilder.BuildSignature(deviceSerialNumber, clientCertificate);

        // The user agent is read from configuration on every call instead of being cached.
        var headers = BuildRequestHeaders(webUserAgentConfiguration.GetUserAgent(), clientSignature);
        var content = BuildContentData(deviceSerialNumber, clientPublicKey);
        var requestData = new RequestData<AcapVersionRequest>(headers, content);

        return requestData;
    }

    private static List<RequestHeader> BuildRequestHeaders(string userAgent, string clientSignature)
    {
        return new List<RequestHeader>
        {
            new(UserAgentHeader, userAgent),
            new(ClientSignatureHeader, clientSignature)
        };
    }

    private static AcapVersionRequest BuildContentData(DeviceSerialNumber deviceSerialNumber, string publicPemKey)
    {
        // The multi-line PEM becomes one line of Base64 text; for example, a PEM starting
        // "-----BEGIN" encodes to text starting "LS0tLS1CRUdJ".
        string base64EncodedPem = Convert.ToBase64String(Encoding.UTF8.GetBytes(publicPemKey));

        var content = new AcapVersionRequest(deviceSerialNumber, base64EncodedPem);

        return content;
    }
}
