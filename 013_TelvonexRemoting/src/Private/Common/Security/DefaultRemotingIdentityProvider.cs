/*
 * Resolves the caller of an HTTP request to a Windows identity, either from a Basic Authorization
 * header or from the identity the listener already attached. Basic credentials go through a
 * per-instance cache keyed by user name; a hit needs a matching password and an entry younger than
 * five minutes, otherwise the user service performs the login and the result is cached. The cache
 * is shared between requests and guarded by locking on the dictionary itself, while the login call
 * itself runs outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Common.Security
{
    internal class DefaultRemotingIdentityProvider : IRemotingIdentityProvider
    {
        /// <summary>
        /// Holds a logged-in identity together with a salted HMAC of its password, so later
        /// requests can be checked against the password without keeping it in plain form.
        /// </summary>
        private class IdentityCacheItem
        {
            private readonly byte[] salt;
            private readonly byte[] passwordHash;

            public IdentityCacheItem(WindowsIdentity windowsIdentity, string password)
            {
                WindowsIdentity = windowsIdentity;
                // A fresh random 32-byte salt per entry makes equal passwords of different users
                // hash differently.
                salt = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(salt);
                }
                passwordHash = ComputeHash(salt, password);
                Timestamp = Timestamp.Now();
            }

            public WindowsIdentity WindowsIdentity { get; }
            public Timestamp Timestamp { get; }

            public bool IsPasswordMatch(string password)
            {
                byte[] hash = ComputeHash(salt, password);
                // Starts nonzero when lengths differ and ORs in every byte difference, so the loop
                // never exits early and one differing byte leaves diff nonzero.
                int diff = hash.Length ^ passwordHash.Length;
                for (int i = 0; i < hash.Length && i < passwordHash.Length; i++)
                    diff |= hash[i] ^ passwordHash[i];
                return diff == 0;
            }

            private static byte[] ComputeHash(byte[] key, string password)
            {
                using (var hmac = new HMACSHA256(key))
                {
                    // A null password is hashed as the empty string, so null and "" match each
                    // other.
                    return hmac.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                }
            }
        }

        // Cache has a limit to just to be on the safe side in weird cases
        private const int IdentityCacheLimit = 500;
        // It's a bit expensive to log in, so cache user identities.
        // A user can also be added/removed/disabled on the machine so keep it for only 5 minutes.
        // This should be sufficient as the connection may be left open, but the identity cannot be refreshed.
        private static readonly TimeSpan MaxCachedIdentityTime = TimeSpan.FromMinutes(5);

        private readonly IUserService userService;
        /// <summary>
        /// Maps the user name exactly as sent, including any domain prefix, to its entry; touched
        /// only inside lock blocks.
        /// </summary>
        private readonly Dictionary<string, IdentityCacheItem> identityCache = new Dictionary<string, IdentityCacheItem>();

        public DefaultRemotingIdentityProvider(IUserService userService)
        {
            this.userService = userService;
        }

        public IIdentity TryGetIdentity(HttpListenerContext httpContext)
        {
            string authorization = httpContext.Request.Headers["Authorization"];
            if (!string.IsNullOrEmpty(authorization)
                && authorization.StartsWith("Basic", StringComparison.InvariantCulture))
            {
                string encoded = authorization.Substring("Basic ".Length).Trim();
                string basicCredentials = Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
                // Only the first colon splits, so "alice:pa:ss" yields user "alice" and password
                // "pa:ss".
                int seperatorIndex = basicCredentials.IndexOf(':');
                string userName = basicCredentials.Substring(0, seperatorIndex);
                string password = basicCredentials.Substring(seperatorIndex + 1);
                var basicIdentity = new HttpListenerBasicIdentity(userName, password);
                return ConvertBasicToWindowsIdentity(basicIdentity);
            }

            // Without Basic credentials, falls back to the listener's own authenticated user; a
            // non-Windows identity becomes null.
            return httpContext.User?.Identity as WindowsIdentity;
        }

        private WindowsIdentity ConvertBasicToWindowsIdentity(HttpListenerBasicIdentity basicIdentity)
        {
            string userName = basicIdentity.Name;
            string password = basicIdentity.Password;
            try
            {
                WindowsIdentity windowsIdentity = null;

                lock (identityCache)
                {
                    if (identityCache.TryGetValue(userName, out var cacheItem))
                    {
                        // A wrong password or an entry aged five minutes or more both drop the
                        // entry and fall through to a full login.
                        if (cacheItem.IsPasswordMatch(password)
                            && Timestamp.Now() - cacheItem.Timestamp < MaxCachedIdentityTime)
                        {
                            windowsIdentity = cacheItem.WindowsIdentity;
                        }
                        else
                        {
                            // Invalid password/expired cache item - remove it
                            identityCache.Remove(userName);
                        }
                    }
                }

                if (windowsIdentity != null)
                    return windowsIdentity;

                // Runs outside the lock, so concurrent misses for one user may each log in; the
                // last to store wins.
                windowsIdentity = userService.GetIdentity(basicIdentity);
                Log.Info($"Refreshed login user: {userName}");

                lock (identityCache)
                {
                    // Clears everything once 500 entries exist instead of evicting single ones, so
                    // the count never passes the limit.
                    if (identityCache.Count >= IdentityCacheLimit)
                    {
                        // Wow, contained a lot of identities! Let's cleanup.
                        Log.Warn("Cache contained {0} identities, cleaning up", IdentityCacheLimit);
                        identityCache.Clear();
                    }
                    identityCache[userName] = new IdentityCacheItem(windowsIdentity, password);
                }

                return windowsIdentity;
            }
            catch
            {
                // Failed login - just throw. Higher levels will decide what to do
                Log.Warn("Failed with user: '{0}'", userName);
                // Rethrows the original exception after logging; nothing is cached for a failed
                // login.
                throw;
            }
        }
    }
}
