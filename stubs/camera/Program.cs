// Camera stand-in (stubs/camera): a small ASP.NET Core app on 127.0.0.1 that answers, from in-memory
// state, the CGI calls the 005_IxtaLin clients make to a camera or recorder. It is not a device: it
// keeps parameters, applications and feature state in memory and answers by the rules the clients
// read. Start: dotnet run --project stubs/camera -- <port> [--user root] [--password pass] [--auth basic|digest]
// Tests start it in-process with CameraServer.StartAsync.
namespace Telvonex.Stubs.Camera;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var options = CameraOptions.FromArgs(args);
        await using var server = await CameraServer.StartAsync(options);
        Console.WriteLine($"Camera stand-in listening on {server.BaseAddress} ({options.Auth}, user {options.User})");
        await server.WaitForShutdownAsync();
    }
}
