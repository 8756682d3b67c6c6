/*
 * Models a Basic authentication challenge. Parse accepts the parameter dictionary only when every
 * key is the realm parameter name, then builds the challenge from the realm passed in separately.
 * An empty dictionary passes.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal class BasicAuthenticationChallenge : AuthenticationChallenge
    {
        public BasicAuthenticationChallenge(string realm) :
            base(realm)
        { }

        public override bool IsStale
        {
            // Basic challenges carry no nonce, so they never report as stale.
            get { return false; }
        }

        public static BasicAuthenticationChallenge Parse(Dictionary<string, string> parameterDictionary, string realm)
        {
            foreach (string name in parameterDictionary.Keys)
            {
                if (name != RealmParameterText)
                    throw new AuthenticationException("Unknown parameter name: " + name);
            }

            return new BasicAuthenticationChallenge(realm);
        }
    }
}
