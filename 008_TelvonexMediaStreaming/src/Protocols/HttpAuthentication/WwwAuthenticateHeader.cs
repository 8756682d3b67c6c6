/*
 * The value is split at commas outside quotes. An item with no '=', or with a space before its
 * first '=', starts a new challenge, and every other item is a parameter of the current challenge.
 * When a challenge ends, a Basic or Digest one is parsed by the IAuthenticationService from
 * TypeResolver, and any other scheme is dropped with its parameters.
 */
using System.Text;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication;

/// <summary>
/// A WWW-Authenticate header: one or more challenges, each a scheme followed by comma-separated
/// name=value parameters (values quoted or not). Challenges of schemes the part doesn't answer
/// are skipped.
/// </summary>
public class WwwAuthenticateHeader
{
    private WwwAuthenticateHeader(IReadOnlyList<AuthenticationChallenge> challenges)
    {
        Challenges = challenges;
    }

    public IReadOnlyList<AuthenticationChallenge> Challenges { get; }

    public static WwwAuthenticateHeader Parse(string text, bool useCarelessMode)
    {
        var authenticationService = TypeResolver.Resolve<IAuthenticationService>();
        var challenges = new List<AuthenticationChallenge>();
        // The scheme and parameter list hold the challenge being collected. Flush parses them and
        // empties the list, and the next scheme overwrites scheme.
        string scheme = null;
        var parameters = new List<string>();

        void Flush()
        {
            if (scheme == null)
            {
                return;
            }

            if (scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase) || scheme.Equals("Digest", StringComparison.OrdinalIgnoreCase))
            {
                challenges.Add(authenticationService.ParseChallenge(scheme, parameters.ToArray(), useCarelessMode));
            }

            parameters.Clear();
        }

        foreach (var item in SplitOutsideQuotes(text ?? string.Empty))
        {
            var part = item.Trim();
            if (part.Length == 0)
            {
                continue;
            }

            var space = part.IndexOf(' ');
            var equals = part.IndexOf('=');
            // "Digest realm="a"" has a space at 6 before '=' at 12, so it starts a challenge.
            // "nonce="x"" has no space and becomes a parameter, and a bare "Basic" has no '=' at
            // all.
            if (equals < 0 || (space > 0 && space < equals))
            {
                // A new challenge: "Digest realm=..." or a bare "Basic".
                Flush();
                scheme = space > 0 ? part.Substring(0, space) : part;
                if (space > 0)
                {
                    parameters.Add(part.Substring(space + 1).Trim());
                }
            }
            else
            {
                if (scheme == null)
                {
                    throw new AuthenticationException($"Missing authentication scheme: {text}");
                }

                parameters.Add(part);
            }
        }

        Flush();
        return new WwwAuthenticateHeader(challenges);
    }

    private static IEnumerable<string> SplitOutsideQuotes(string text)
    {
        var current = new StringBuilder();
        var quoted = false;
        foreach (var c in text)
        {
            // Each quote flips the quoted state, so the comma in "a,b" stays inside the value. The
            // quote characters are kept for ParseChallenge to trim.
            if (c == '"')
            {
                quoted = !quoted;
            }

            if (c == ',' && !quoted)
            {
                yield return current.ToString();
                current.Clear();
            }
            else
            {
                current.Append(c);
            }
        }

        yield return current.ToString();
    }
}
