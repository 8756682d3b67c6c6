/*
 * Serializes an object to UTF-8 JSON, or takes raw bytes, and sends them as one datagram over a
 * new UdpClient for each call. Init must set the port first. TargetAddress is read at every send,
 * so changing it redirects later datagrams.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    /// <summary>
    /// Sends a buffer, or an object as JSON, in one UDP datagram to <see cref="TargetAddress"/> (the broadcast address
    /// unless set otherwise) at the port given to Init.
    /// </summary>
    [SingleInstance]
    public class SwiftUdpBroadcaster : ISwiftUdpBroadcaster
    {
        /// <summary>
        /// Stays zero until Init runs.
        /// </summary>
        private int port;

        public IPAddress TargetAddress { get; set; } = IPAddress.Broadcast;

        public void Init(int port)
        {
            this.port = port;
        }

        public void Send(byte[] buffer)
        {
            using (var client = CreateClient())
            {
                client.Send(buffer, buffer.Length, new IPEndPoint(TargetAddress, port));
            }
        }

        public void Send<T>(T obj)
        {
            Send(ToBytes(obj));
        }

        public async Task SendAsync(byte[] buffer)
        {
            using (var client = CreateClient())
            {
                // The send is awaited inside the using block, so the client is disposed only after
                // the send completes.
                await client.SendAsync(buffer, buffer.Length, new IPEndPoint(TargetAddress, port));
            }
        }

        public Task SendAsync<T>(T obj)
        {
            return SendAsync(ToBytes(obj));
        }

        private static UdpClient CreateClient()
        {
            // Broadcast must be enabled before sends to IPAddress.Broadcast are allowed.
            return new UdpClient { EnableBroadcast = true };
        }

        private static byte[] ToBytes<T>(T obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
        }
    }
}
