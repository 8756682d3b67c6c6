/*
 * Challenge text is parsed into Basic or Digest objects, and each accepted set is stored with one
 * authenticator per challenge under a key of resource host and user name. A caller parses the
 * challenges, passes them to SetChallenges, and then calls TryGenerateAuthorizationHeader for each
 * request until ClearChallenges drops the entry. Every access to the dictionary takes syncRoot.
 * Header generation runs after the lock is released, so a Digest authenticator can be used by
 * several calls at once.
 */
using System.Net;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    /// <summary>
    /// Keeps the challenges a server sent, per resource host and user, and answers later requests
    /// with them: Digest when offered, else Basic when allowed. One instance serves the whole
    /// process, so the challenge one connection received is answered by the next request.
    /// </summary>
    [SingleInstance]
    internal class AuthenticationService : IAuthenticationService
    {
        private readonly object syncRoot = new object();
        /// <summary>
        /// Each entry holds the authenticators created in SetChallenges, so a Digest
        /// authenticator's nonce count carries on across requests until new challenges replace the
        /// entry.
        /// </summary>
        private readonly Dictionary<(ResourceHost, string), IReadOnlyList<(AuthenticationChallenge Challenge, IAuthenticator Authenticator)>> challenges = new();
        private readonly IRandomSource randomSource;

        public AuthenticationService(IRandomSource randomSource)
        {
            this.randomSource = randomSource;
        }

        public AuthenticationChallenge ParseChallenge(string scheme, IEnumerable<string> parameterStrings, bool useCarelessMode = false)
        {
            var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var parameter in parameterStrings)
            {
                // Each parameter is split at its first '=' only, so a value may itself contain
                // '='. Quotes around the value are trimmed, names match without case, and a
                // repeated name keeps its last value. For example, ' Realm = "cam" ' gives
                // realm=cam.
                var equals = parameter.IndexOf('=');
                if (equals <= 0)
                {
                    throw new AuthenticationException("Invalid challenge parameter: " + parameter);
                }

                parameters[parameter.Substring(0, equals).Trim()] = parameter.Substring(equals + 1).Trim().Trim('"');
            }

            if (!parameters.TryGetValue("realm", out var realm))
            {
                throw new AuthenticationException("Challenge without realm.");
            }

            switch (scheme.ToLowerInvariant())
            {
                case "basic":
                    parameters.Remove("charset");
                    return BasicAuthenticationChallenge.Parse(parameters, realm);
                case "digest":
                    return DigestAuthenticationChallenge.Parse(parameters, realm, useCarelessMode);
                default:
                    throw new AuthenticationException("Unsupported authentication scheme: " + scheme);
            }
        }

        public void SetChallenges(ResourceHost resourceHost, string userName, IEnumerable<AuthenticationChallenge> newChallenges)
        {
            // A null set counts as empty. An unsupported challenge type throws from
            // CreateAuthenticator while ToArray runs, before the lock is taken, so the previously
            // stored entry survives a failed call.
            var usable = (newChallenges ?? Enumerable.Empty<AuthenticationChallenge>())
                .Select(c => (Challenge: c, Authenticator: CreateAuthenticator(c)))
                .ToArray();
            if (usable.Length == 0)
            {
                throw new AuthenticationException("No supported authentication challenge.");
            }

            lock (syncRoot)
            {
                // Any earlier list stored for the same host and user is replaced whole, not
                // merged.
                challenges[(resourceHost, userName)] = usable;
            }
        }

        public IAuthorizationHeader? TryGenerateAuthorizationHeader(ResourceHost resourceHost, string method, Uri url, NetworkCredential credentials, bool allowBasic)
        {
            IReadOnlyList<(AuthenticationChallenge Challenge, IAuthenticator Authenticator)> stored;
            lock (syncRoot)
            {
                if (!challenges.TryGetValue((resourceHost, credentials.UserName), out stored))
                {
                    // Null tells the caller that no challenge is known yet for this host and user.
                    return null;
                }
            }

            // Digest wins whatever order the server listed the challenges in. FirstOrDefault
            // returns a default tuple whose Authenticator is null, and that null is what marks
            // "not found".
            var chosen = stored.FirstOrDefault(c => c.Challenge is DigestAuthenticationChallenge);
            if (chosen.Authenticator == null && allowBasic)
            {
                chosen = stored.FirstOrDefault(c => c.Challenge is BasicAuthenticationChallenge);
            }

            if (chosen.Authenticator == null)
            {
                throw new AuthenticationException("Basic authentication is not allowed and no other challenge was offered.");
            }

            return chosen.Authenticator.GenerateAuthorizationHeader(credentials, method, url);
        }

        public void ClearChallenges(ResourceHost resourceHost, string userName)
        {
            lock (syncRoot)
            {
                challenges.Remove((resourceHost, userName));
            }
        }

        private IAuthenticator CreateAuthenticator(AuthenticationChallenge challenge)
        {
            switch (challenge)
            {
                case DigestAuthenticationChallenge digest:
                    return new DigestAuthenticator(digest, randomSource);
                case BasicAuthenticationChallenge:
                    return new BasicAuthenticator();
                default:
                    throw new AuthenticationException("Unsupported authentication challenge: " + challenge.GetType().Name);
            }
        }
    }
}
