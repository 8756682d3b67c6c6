/*
 * Makes a Lazy build its value now by reading Value and discarding it.
 */
using System;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class LazyExtensions
	{
		public static void Create<T>(this Lazy<T> source)
		{
			var _ = source.Value;//force create
		}
	}
}
