/*
 * Memoizes one value per key under a lock on the dictionary. createFunction runs inside that lock,
 * so concurrent callers asking for the same key all receive the single stored value.
 */
using System;

using System.Collections.Generic;

namespace Telvonex.Remoting.Private.Common
{
    internal abstract class Cache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> cache = new Dictionary<TKey, TValue>();

        public TValue GetOrAdd(TKey key, Func<TKey, TValue> createFunction)
        {
            TValue result;

            lock (cache)
            {
                var found = cache.TryGetValue(key, out result);
                // If createFunction throws, nothing is stored and the next call for that key tries
                // again.
                if (!found)
                {
                    result = createFunction(key);
                    cache[key] = result;
                }
            }

            return result;
        }
    }
}
