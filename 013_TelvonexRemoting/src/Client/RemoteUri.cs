using System.Net;
using System.Text.Json.Serialization;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Client;

/// <summary>
/// Carries a credential and certificate validator alongside the address; both are excluded from
/// JSON.
/// </summary>
public class RemoteUri : Uri
{
    /// <summary>
    /// Sentinel meaning no routing target; routing code compares against this instance.
    /// </summary>
    public static readonly RemoteUri None = new(new Uri("uri://none:0"));

    public static readonly string UriSchemeId = "id";

    public RemoteUri(Uri uri) : this(uri, null)
    {
    }

    public RemoteUri(string uri) : this(new Uri(uri))
    {
    }

    /// <summary>
    /// Id is filled only for the "id" scheme, otherwise Id.None.
    /// </summary>
    public RemoteUri(Uri uri, NetworkCredential? credential) : base(uri.ToString())
    {
        Credential = credential;
        Id = GetId(uri);
    }
    
    public RemoteUri(Uri uri, NetworkCredential? credential, CustomCertificateValidator? customCertificateValidator) : base(uri.ToString())
    {
        Credential = credential;
        CustomCertificateValidator = customCertificateValidator;
        Id = GetId(uri);
    }

    public RemoteUri(Id id, NetworkCredential? credential = null) : this(ToUri(id), credential)
    {
    }

    [JsonIgnore]
    public Id Id { get; private set; }

    [JsonIgnore]
    public NetworkCredential? Credential { get; private set; }

    [JsonIgnore]
    public CustomCertificateValidator? CustomCertificateValidator { get; private set; }

    private static Uri ToUri(Id serverId)
    {
        var uriBuilder = new UriBuilder(UriSchemeId, UriSchemeId, 00, serverId.ToString());
        return uriBuilder.Uri;
    }

    private static Uri ToUri(DnsEndPoint endPoint)
    {
        var uriBuilder = new UriBuilder(UriSchemeNetTcp, endPoint.Host, endPoint.Port);
        return uriBuilder.Uri;
    }

    private static Id GetId(Uri uri)
    {
        var uriBuilder = new UriBuilder(uri);
        if (uriBuilder.Scheme != UriSchemeId)
        {
            return Id.None;
        }

        // The path always starts with "/", so [1..] yields the bare id text.
        return new Id(uriBuilder.Path[1..]);
    }
}
