/*
 * Implements IUriBuilderProvider by passing scheme, host, port and path straight to a new
 * UriBuilder.
 */
using System;

namespace IxtaLin.Common.Net.Private
{
    internal class DefaultUriBuilderProvider : IUriBuilderProvider
    {
        public UriBuilder GetUriBuilder(string protocol, string address, int port, string path)
        {
            return new UriBuilder(protocol, address, port, path);
        }
    }
}
