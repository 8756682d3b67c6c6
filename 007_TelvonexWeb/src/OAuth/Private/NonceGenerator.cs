/*
 * Produces a fresh OAuth nonce on each call: a new GUID in "N" format, which is 32 hex digits with
 * no hyphens or braces.
 */
using System;
using System.Globalization;

namespace Telvonex.Web.OAuth.Private
{
    // See https://oauth.net/core/1.0a/#nonce

    internal class NonceGenerator : INonceGenerator
    {
        public string GenerateNonce()
        {
            var nonce = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
            return nonce;
        }
    }
}
