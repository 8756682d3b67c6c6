// STAND-IN (see Program.cs): issues OAuth 1.0a temporary and token credentials and checks the HMAC-SHA1 signature
// of every request that carries an OAuth Authorization header (RFC 5849 section 3.4).
using System.Security.Cryptography;
using System.Text;

namespace Telvonex.Stubs.WebServices;

public class OAuthChecker
{
    private readonly StandInOptions options;
    private readonly object sync = new();
    private readonly Dictionary<string, (string Secret, string Consumer, string Verifier, string User)> temporary = new();
    private readonly Dictionary<string, (string Secret, string Consumer, string User)> tokens = new();

    public OAuthChecker(StandInOptions options) => this.options = options;

    public string IssueTemporary(string consumer)
    {
        var (token, secret) = (NewValue(), NewValue());
        lock (sync) temporary[token] = (secret, consumer, null, null);
        return $"oauth_token={token}&oauth_token_secret={secret}&oauth_callback_confirmed=true";
    }

    /// <summary>The user grants the temporary token; the verifier goes back to the client.</summary>
    public string Authorize(string token, string user)
    {
        lock (sync)
        {
            if (token == null || !temporary.TryGetValue(token, out var entry)) return null;
            var verifier = NewValue().Substring(0, 8);
            temporary[token] = entry with { Verifier = verifier, User = user };
            return verifier;
        }
    }

    public string IssueToken(string temporaryToken, string verifier)
    {
        lock (sync)
        {
            if (!temporary.TryGetValue(temporaryToken, out var entry) || entry.Verifier == null || entry.Verifier != verifier) return null;
            temporary.Remove(temporaryToken);
            var (token, secret) = (NewValue(), NewValue());
            tokens[token] = (secret, entry.Consumer, entry.User);
            return $"oauth_token={token}&oauth_token_secret={secret}";
        }
    }

    /// <summary>
    /// Checks the request's signature. Returns its oauth_* parameters, or null when the header is missing, names an
    /// unknown client or token, or the signature is wrong. A temporary token is accepted only where allowTemporary.
    /// </summary>
    public Dictionary<string, string> Verify(HttpRequest request, bool allowTemporary = false)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("OAuth ", StringComparison.Ordinal)) return null;

        var parameters = header.Substring(6).Split(',', StringSplitOptions.RemoveEmptyEntries)
                               .Select(p => p.Trim().Split('=', 2))
                               .Where(p => p.Length == 2)
                               .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1].Trim('"')));
        // Neither oauth_signature_method, oauth_timestamp nor oauth_nonce is read here, so every
        // request is checked as HMAC-SHA1 and a repeated nonce passes, whereas RFC 5849 has the
        // server refuse a nonce, timestamp and token combination it has seen before.
        if (!parameters.TryGetValue("oauth_consumer_key", out var consumer) || !parameters.TryGetValue("oauth_signature", out var signature)) return null;
        if (!options.Clients.TryGetValue(consumer, out var consumerSecret)) return null;

        var tokenSecret = string.Empty;
        if (parameters.TryGetValue("oauth_token", out var token))
        {
            lock (sync)
            {
                if (tokens.TryGetValue(token, out var t) && (t.Consumer == consumer || t.Consumer == null)) tokenSecret = t.Secret;
                else if (allowTemporary && temporary.TryGetValue(token, out var tt) && tt.Consumer == consumer) tokenSecret = tt.Secret;
                else return null;
            }
        }

        // Only the Authorization header's parameters and the query string go into the base string;
        // RFC 5849 also takes form-encoded body parameters, so a request whose signature covers
        // such parameters is refused here.
        var all = parameters.Where(p => p.Key != "oauth_signature" && p.Key != "realm")
                            .Concat(request.Query.SelectMany(q => q.Value.Select(v => new KeyValuePair<string, string>(q.Key, v))))
                            .Select(p => (Name: Encode(p.Key), Value: Encode(p.Value)))
                            .OrderBy(p => p.Name, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal);
        var normalized = string.Join("&", all.Select(p => p.Name + "=" + p.Value));
        var url = $"{request.Scheme}://{request.Host}{request.PathBase}{request.Path}";
        var signatureBase = request.Method.ToUpperInvariant() + "&" + Encode(url) + "&" + Encode(normalized);
        using var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(consumerSecret) + "&" + Encode(tokenSecret)));
        var expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
        return expected == signature ? parameters : null;
    }

    /// <summary>Token credentials from a user name and password sign-in, for any known client.</summary>
    public (string Token, string Secret) IssueSignIn(string user)
    {
        var (token, secret) = (NewValue(), NewValue());
        lock (sync) tokens[token] = (secret, null, user);
        return (token, secret);
    }

    /// <summary>The user who granted the token of a verified request.</summary>
    public string UserOf(Dictionary<string, string> parameters)
    {
        lock (sync) return parameters.TryGetValue("oauth_token", out var token) && tokens.TryGetValue(token, out var t) ? t.User : null;
    }

    public static string Encode(string value)
    {
        var result = new StringBuilder();
        foreach (var b in Encoding.UTF8.GetBytes(value ?? string.Empty))
        {
            var c = (char)b;
            if (char.IsAsciiLetterOrDigit(c) || c is '-' or '.' or '_' or '~') result.Append(c);
            else result.Append('%').Append(b.ToString("X2"));
        }

        return result.ToString();
    }

    private static string NewValue() => Guid.NewGuid().ToString("N");
}
