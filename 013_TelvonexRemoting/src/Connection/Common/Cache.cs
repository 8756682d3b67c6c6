/*
 * Keeps one value per key: GetOrAdd locks the dictionary, so createFunction runs inside the lock
 * at most once per key, and nothing is stored if it throws.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.Remoting.Connection.Common
{
	internal abstract class Cache<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> cache = new Dictionary<TKey, TValue>();

		public TValue GetOrAdd(TKey key, Func<TKey, TValue> createFunction)
		{
			TValue value;
			lock (cache)
			{
				if (!cache.TryGetValue(key, out value))
				{
					value = createFunction(key);
					cache[key] = value;
				}
			}

			return value;
			
		}
	}
}
