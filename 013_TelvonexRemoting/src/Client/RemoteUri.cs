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

    /// <summary>
    /// Services of this process, called in process (the older engine's local client).
    /// </summary>
    public static readonly string UriSchemeLocal = "local";

    public static readonly RemoteUri Local = new(new Uri(UriSchemeLocal + "://localhost/"));

    /// <summary>
    /// An address with no server, used to derive service names.
    /// </summary>
    public RemoteUri() : this(new Uri(UriSchemeLocal + "://localhost/"))
    {
    }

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

    public RemoteUri(DnsEndPoint endPoint, NetworkCredential? credential) : this(ToUri(endPoint), credential)
    {
    }

    /// <summary>
    /// The targets of a call to this address: the address itself.
    /// </summary>
    [JsonIgnore]
    public IReadOnlyList<RemoteUri> Uris => new[] { this };

    /// <summary>
    /// This address with the service's name as the last path segment, e.g. http://h:80/ and IFoo give
    /// http://h:80/IFoo.
    /// </summary>
    public RemoteUri WithServiceName(Type serviceType)
    {
        var builder = new UriBuilder(this);
        builder.Path = builder.Path.TrimEnd('/') + "/" + serviceType.Name;
        return new RemoteUri(builder.Uri, Credential, CustomCertificateValidator);
    }

    /// <summary>
    /// The last path segment.
    /// </summary>
    public string ServiceName()
    {
        return Segments[^1].TrimEnd('/');
    }

    /// <summary>
    /// The server part (scheme, host and port) without the service path.
    /// </summary>
    public RemoteUri ServerUri()
    {
        return new RemoteUri(new Uri(GetLeftPart(UriPartial.Authority) + "/"), Credential, CustomCertificateValidator);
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
