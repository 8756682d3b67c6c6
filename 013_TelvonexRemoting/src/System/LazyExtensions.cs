/*
 * Forces a Lazy to create its value at once by reading and discarding Value.
 */
using System;

namespace System
{
    internal static class LazyExtensions
    {
        public static void Create<T>(this Lazy<T> source)
        {
            var _ = source.Value;
        }
    }
}
