using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Telvonex.Tests.MediaStreaming;

/// <summary>
/// Starts stubs/rtsp/rtsp_server.py (Debian's gst-rtsp-server) on a free loopback port for a test.
/// </summary>
internal sealed class RtspServerFixture : IDisposable
{
    private readonly Process process;

    public RtspServerFixture(string authentication = "none", string user = "user", string password = "pass")
    {
        Port = GetFreePort();
        var script = Path.Combine(FindRepositoryRoot(), "stubs", "rtsp", "rtsp_server.py");
        process = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"{script} {Port} {authentication} {user} {password}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        })!;
        // Blocks until the script prints its first line; null means the script exited before
        // printing anything.
        var line = process.StandardOutput.ReadLine();
        if (line == null || !line.StartsWith("rtsp://", StringComparison.Ordinal))
        {
            throw new InvalidOperationException("RTSP stand-in did not start: " + process.StandardError.ReadToEnd());
        }
    }

    public int Port { get; }

    public Uri Url => new($"rtsp://127.0.0.1:{Port}/test");

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill();
        }

        // Gives the killed process up to 5 seconds to exit before its handle is disposed.
        process.WaitForExit(5000);
        process.Dispose();
    }

    private static int GetFreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    internal static string FindRepositoryRoot()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the directory of the test binaries to the first ancestor that contains a
        // stubs directory.
        while (directory != null && !Directory.Exists(Path.Combine(directory.FullName, "stubs")))
        {
            directory = directory.Parent;
        }

        return directory?.FullName ?? throw new DirectoryNotFoundException("Repository root with stubs/ not found.");
    }
}
