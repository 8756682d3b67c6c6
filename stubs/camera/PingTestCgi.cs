// Camera stand-in: telvonex-cgi/pingtest.cgi: with a port it tries a TCP connection to ip:port, without
// one it sends an ICMP echo; answers "got response" or "no response" (1 s timeout).
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class PingTestCgi
{
    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/pingtest.cgi", HandleAsync);

    private static async Task<IResult> HandleAsync(HttpContext context, CameraState state)
    {
        string ip = context.Request.Query["ip"];
        bool reached;
        try
        {
            if (int.TryParse(context.Request.Query["port"], out int port))
            {
                using var client = new TcpClient();
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                await client.ConnectAsync(ip, port, timeout.Token);
                reached = client.Connected;
            }
            else
            {
                using var ping = new Ping();
                reached = (await ping.SendPingAsync(ip, 1000)).Status == IPStatus.Success;
            }
        }
        catch (Exception e) when (e is SocketException or OperationCanceledException or PingException or ArgumentException)
        {
            reached = false;
        }

        return Results.Text(reached ? "got response\n" : "no response\n");
    }
}
