/*
 * Asks a device to ping an IP address, optionally on a port and with an HTTP timeout, and returns
 * a bool.
 */
using IxtaLin.Cgi;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin.PingTest
{
    public interface IPingTestClient
    {
        Task<bool> PingAsync(BranenorDevice branenorDevice, string ipAddress, CancellationToken ct, uint? port = null, TimeSpan? httpTimeout = null);
    }
}
