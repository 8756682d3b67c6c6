/*
 * A Digest challenge is built from the parameter dictionary that
 * AuthenticationService.ParseChallenge produced: the nonce is required, the algorithm is checked,
 * qop values are filtered and stale is read. The result is what a DigestAuthenticator answers.
 */
namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    /// <summary>
    /// A Digest challenge (RFC 2617): realm, nonce, and optionally opaque, algorithm, qop and stale.
    /// </summary>
    internal class DigestAuthenticationChallenge : AuthenticationChallenge
    {
        public DigestAuthenticationChallenge(string realm, string nonce, string opaque, DigestAlgorithm algorithm, IReadOnlyList<DigestAuthenticationQop> qops, bool isStale)
            : base(realm)
        {
            Nonce = nonce;
            Opaque = opaque;
            Algorithm = algorithm;
            Qops = qops;
            IsStale = isStale;
        }

        public string Nonce { get; }

        public string Opaque { get; }

        public DigestAlgorithm Algorithm { get; }

        public IReadOnlyList<DigestAuthenticationQop> Qops { get; }

        public override bool IsStale { get; }

        public static DigestAuthenticationChallenge Parse(Dictionary<string, string> parameterDictionary, string realm, bool useCarelessMode)
        {
            if (!parameterDictionary.TryGetValue("nonce", out var nonce))
            {
                throw new AuthenticationException("Digest challenge without nonce.");
            }

            // A missing opaque leaves Opaque null.
            parameterDictionary.TryGetValue("opaque", out var opaque);
            var algorithm = parameterDictionary.TryGetValue("algorithm", out var algorithmText)
                ? DigestAlgorithmConverter.ToDigestAlgorithm(algorithmText)
                : DigestAlgorithm.None;
            // A missing algorithm becomes None without any check. An unrecognized one throws
            // unless careless mode is on, in which case the constructor call below stores it as
            // None.
            if (algorithm == DigestAlgorithm.Unknown && !useCarelessMode)
            {
                throw new AuthenticationException("Unknown digest algorithm: " + algorithmText);
            }

            // Each comma-separated value is trimmed and converted, and values the converter
            // reports as Unknown are dropped. A list of only unrecognized values therefore becomes
            // empty, and the authenticator then answers without qop.
            var qops = parameterDictionary.TryGetValue("qop", out var qopText)
                ? qopText.Split(',').Select(q => DigestAuthenticationQopConverter.ToDigestAuthenticationQop(q.Trim())).Where(q => q != DigestAuthenticationQop.Unknown).ToArray()
                : Array.Empty<DigestAuthenticationQop>();
            // Only the text true, in any case, marks the challenge stale. Any other value, or no
            // stale parameter, gives false.
            var isStale = parameterDictionary.TryGetValue("stale", out var staleText) && staleText.Equals("true", StringComparison.OrdinalIgnoreCase);

            return new DigestAuthenticationChallenge(realm, nonce, opaque, algorithm == DigestAlgorithm.Unknown ? DigestAlgorithm.None : algorithm, qops, isStale);
        }
    }
}
