/*
 * Supplies no extra HTTP headers: for any URI it returns the same shared empty dictionary through
 * a read-only interface.
 */
using Telvonex.Remoting.Plugins;
using System;
using System.Collections.Generic;

namespace Telvonex.Remoting.Connection.ClientSide
{
	internal class DefaultHttpHeaderProvider: IHttpHeaderProvider
	{
		private static readonly Dictionary<string, string> NoExtraHeaders = new Dictionary<string, string>();

		public IReadOnlyDictionary<string, string> GetHeaders(Uri uri)
		{
			return NoExtraHeaders;
		}
	}
}
