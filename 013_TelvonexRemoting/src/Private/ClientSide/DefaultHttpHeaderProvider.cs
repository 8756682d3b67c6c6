/*
 * Supplies no extra HTTP headers: every uri gets the same shared empty dictionary.
 */
using System;
using System.Collections.Generic;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Private.ClientSide;

internal class DefaultHttpHeaderProvider : IHttpHeaderProvider
{
    private static readonly IReadOnlyDictionary<string, string> NoExtraHeaders = new Dictionary<string, string>();

    public IReadOnlyDictionary<string, string> GetHeaders(Uri uri)
    {
        return NoExtraHeaders;
    }
}
