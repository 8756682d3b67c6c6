/*
 * Bundles the credentials, a flag for whether Basic authentication may be used, and an optional
 * certificate validation callback. Each value is set once in the constructor because the setters
 * are private.
 */
using System.Net;
using System.Net.Security;

namespace Telvonex.MediaStreaming.BranenorAudio.Http;

public class AuthenticationParameters
{
    public AuthenticationParameters(
        NetworkCredential? credentials,
        bool allowBasic = false,
        RemoteCertificateValidationCallback? remoteCertificateValidationCallback = null)
    {
        this.Credentials = credentials;
        this.AllowBasic = allowBasic;
        this.RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
    }

    public NetworkCredential? Credentials { get; private set; }

    public bool AllowBasic { get; private set; }

    public RemoteCertificateValidationCallback? RemoteCertificateValidationCallback { get; private set; }
}
