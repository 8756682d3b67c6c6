/*
 * Holds the fields of a digest authorization value and formats them as header text. The shorter
 * constructor checks the required fields. The longer one chains to it, then adds client nonce, qop
 * and nonce count, which must be supplied together. ToText always writes username, realm, nonce,
 * uri and response, then appends each optional field only when it is set.
 */
using System;
using System.Globalization;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal class DigestAuthorizationHeader : IAuthorizationHeader
    {
        private readonly string userName;
        private readonly string realm;
        private readonly string nonce;
        private readonly Uri uri;
        private readonly string response;
        private readonly DigestAlgorithm algorithm;
        private readonly string clientNonce;
        private readonly DigestAuthenticationQop qop;
        /// <summary>
        /// This is nullable so ToText can tell whether the longer constructor supplied a count. It
        /// stays null when the shorter constructor is used.
        /// </summary>
        private readonly uint? nonceCount;
        private readonly string opaque;

        public DigestAuthorizationHeader(string userName, string realm, string nonce, Uri uri, string response, DigestAlgorithm algorithm, string opaque = null)
        {
            ArgumentNullException.ThrowIfNull(userName, nameof(userName));
            ArgumentNullException.ThrowIfNull(realm, nameof(realm));
            ArgumentNullException.ThrowIfNull(nonce, nameof(nonce));
            ArgumentNullException.ThrowIfNull(uri, nameof(uri));
            ArgumentNullException.ThrowIfNull(response, nameof(response));

            // None is accepted here, and ToText then leaves the algorithm out. Only Unknown is
            // rejected.
            if (algorithm == DigestAlgorithm.Unknown)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Expected a valid algorithm value. Found: {0}", algorithm), nameof(algorithm));

            this.userName = userName;
            this.realm = realm;
            this.nonce = nonce;
            this.uri = uri;
            this.response = response;
            this.algorithm = algorithm;
            this.opaque = opaque;
        }

        /// <summary>
        /// The shorter constructor runs first, so its null and algorithm checks fail before the
        /// client nonce or qop is examined.
        /// </summary>
        public DigestAuthorizationHeader(string userName, string realm, string nonce, Uri uri, string response, DigestAlgorithm algorithm, string clientNonce, DigestAuthenticationQop qop, uint nonceCount, string opaque = null) :
            this(userName, realm, nonce, uri, response, algorithm, opaque)
        {
            ArgumentNullException.ThrowIfNull(clientNonce, nameof(clientNonce));

            // A real token is required because ToText writes qop whenever it is not None, and
            // ToText throws for values without a token.
            if (qop == DigestAuthenticationQop.None || qop == DigestAuthenticationQop.Unknown)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Expected a valid qop value. Found: {0}", qop), nameof(qop));

            this.nonceCount = nonceCount;
            this.clientNonce = clientNonce;
            this.qop = qop;
        }

        public string UserName
        {
            get { return userName; }
        }

        public string Realm
        {
            get { return realm; }
        }

        public string Nonce
        {
            get { return nonce; }
        }

        public Uri Uri
        {
            get { return uri; }
        }

        public string Response
        {
            get { return response; }
        }

        public DigestAlgorithm Algorithm
        {
            get { return algorithm; }
        }

        public string Opaque
        {
            get { return opaque; }
        }

        public string ClientNonce
        {
            get { return clientNonce; }
        }

        public DigestAuthenticationQop Qop
        {
            get { return qop; }
        }

        public uint? NonceCount
        {
            get { return nonceCount; }
        }

        public string ToText()
        {
            // The uri is written through Uri.ToString, so it appears in the Uri's canonical form
            // rather than as the string originally given.
            string text = string.Format(CultureInfo.InvariantCulture, "Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", response=\"{4}\"", this.userName, this.realm, this.nonce, this.uri, this.response);

            if (Algorithm != DigestAlgorithm.None)
                text += string.Format(CultureInfo.InvariantCulture, ", algorithm=\"{0}\"", Algorithm.ToText());

            if (Qop != DigestAuthenticationQop.None)
                text += ", qop=" + Qop.ToText();

            if (ClientNonce != null)
                text += string.Format(CultureInfo.InvariantCulture, ", cnonce=\"{0}\"", ClientNonce);

            if (NonceCount != null)
                text += string.Format(CultureInfo.InvariantCulture, ", nc={0:x8}", NonceCount);

            if (Opaque != null)
                text += string.Format(CultureInfo.InvariantCulture, ", opaque=\"{0}\"", Opaque);

            return text;
        }
    }
}
