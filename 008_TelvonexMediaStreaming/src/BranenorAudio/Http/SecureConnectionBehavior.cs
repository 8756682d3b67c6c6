/*
 * Gives the transmit connection an https address instead of http, with 443 as the default port. It
 * takes no proxy, passing null for it to the base constructor, and requires a certificate
 * validation callback in the authentication parameters.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.BranenorAudio.Http;

/// <summary>
/// Connection behavior for secure communication.
/// </summary>
public class SecureConnectionBehavior : ConnectionBehavior
{
    public SecureConnectionBehavior(AuthenticationParameters authenticationParameters,
                                    string address,
                                    ushort port = 443,
                                    string? interfaceId = null,
                                    TimeSpan? responseTimeout = null,
                                    TimeSpan? connectTimeout = null,
                                    TimeSpan? keepConnectionTimeout = null,
                                    string? userAgent = null,
                                    uint? contentLength = null,
                                    TransmitAudioParameters? transmitAudioParameters = null
        ) : base(authenticationParameters, address, port, interfaceId, responseTimeout,
                 connectTimeout, keepConnectionTimeout, userAgent, null, contentLength, transmitAudioParameters
        )
    {
        // The base constructor has already run here, so a missing callback is rejected only after
        // all base properties are set.
        Parameter.RequiresNotNull(authenticationParameters.RemoteCertificateValidationCallback);
    }

    protected override Uri BuildUri()
    {
        var uriBuilder = new UriBuilder(Uri.UriSchemeHttps, this.Address, this.Port, TransmitCgiPath);

        if (this.TransmitAudioParameters != null)
        {
            uriBuilder.Query = this.TransmitAudioParameters.GetTransmitParamsQueryString();
        }
        else
        {
            uriBuilder.Query = "audiotransmitmode=live";
        }

        return uriBuilder.Uri;
    }
}
