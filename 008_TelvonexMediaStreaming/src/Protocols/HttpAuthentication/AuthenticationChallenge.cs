namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication;

/// <summary>
/// One challenge of a WWW-Authenticate header (Basic or Digest) for a realm.
/// </summary>
public abstract class AuthenticationChallenge
{
    protected const string RealmParameterText = "realm";

    protected AuthenticationChallenge(string realm)
    {
        Realm = realm;
    }

    public string Realm { get; }

    /// <summary>
    /// True when the server says the nonce of an earlier answer went stale (the password was right).
    /// </summary>
    public abstract bool IsStale { get; }
}
