using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.DependencyInjection;
using Telvonex.RemoteAccess.Turn;
using Telvonex.RemoteAccess.Turn.Net;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.OAuth;

namespace Telvonex.Tests.RemoteAccess
{
    /// <summary>
    /// STAND-IN for a device behind NAT, written from the counterpart side of 004's own TURN classes: it allocates a
    /// relay on coturn, registers it as its signal channel at the web services stand-in, accepts each relayed
    /// connection (connection-bind, TLS as server) and answers every 4-byte ACAP request frame with the given reply.
    /// </summary>
    internal sealed class DeviceStandIn : IDisposable
    {
        private readonly CancellationTokenSource cts = new();

        public static async Task<DeviceStandIn> StartAsync(IContainer container, string serial, X509Certificate2 certificate,
                                                          string clientFingerprint, TokenCredentials credentials, byte[] reply)
        {
            var device = new DeviceStandIn();
            var turn = container.Resolve<ITurnService>();
            var control = container.Resolve<Func<IReusableSocketTcpClient>>()();
            await control.ConnectAsync(RemoteAccessHost.Turn, default);
            var allocation = await turn.AllocateRequestAsync(control.GetStream(), RemoteAccessHost.TurnCredential, default);
            await turn.SendCreatePermissionRequestAsync(control.GetStream(), allocation, RemoteAccessHost.TurnCredential, default);
            await container.Resolve<IServerSignalChannelService>().SetDeviceSignalChannelAsync(
                serial, allocation.IpEndPoint, new[] { clientFingerprint }, "1.0", "key", credentials, default);

            _ = Task.Run(async () =>
            {
                while (!device.cts.IsCancellationRequested)
                {
                    if (await turn.ReadMessageAsync(control.GetStream(), allocation, RemoteAccessHost.TurnCredential, device.cts.Token) is not ConnectionAttempt attempt)
                    {
                        continue;
                    }

                    var data = container.Resolve<Func<IDataConnectionTcpClient>>()();
                    await data.ConnectAsync(RemoteAccessHost.Turn, device.cts.Token);
                    var stream = data.GetStream();
                    await turn.ConnectionBindAsync(stream, new ConnectResult(attempt.ConnectionId), RemoteAccessHost.TurnCredential, allocation, device.cts.Token);
                    await stream.EnableServerSslAsync(certificate, clientFingerprint, device.cts.Token);
                    await stream.ReadBytesAsync(4, device.cts.Token);
                    await stream.WriteAsync(reply, 0, reply.Length, device.cts.Token);
                }
            });
            device.control = control;
            return device;
        }

        private IReusableSocketTcpClient control;

        public void Dispose()
        {
            cts.Cancel();
            control?.Close();
        }
    }
}
