// Example of 003_TelvonexFfmpegMediaStreaming: reads frames of an RTSP stream through FFmpeg and prints them.
// Usage: <rtsp address> [user] [password] [folder of the FFmpeg 7 libraries, else $FFMPEG_ROOT]
using System.Net;
using FFmpeg.AutoGen;
using Telvonex.FfmpegMediaStreaming;
using Telvonex.MediaStreaming;

var address = new Uri(args.Length > 0 ? args[0] : "rtsp://127.0.0.1:8554/test");
var credentials = new NetworkCredential(args.Length > 1 ? args[1] : "", args.Length > 2 ? args[2] : "");
ffmpeg.RootPath = args.Length > 3 ? args[3] : Environment.GetEnvironmentVariable("FFMPEG_ROOT") ?? "";
DynamicallyLoadedBindings.Initialize();

try
{
    var reader = new FfmpegRtspReader(ObjectProvider.GetTelvonexMediaTypeService(), credentials, address);
    reader.Start();
    for (int i = 0; i < 20; i++)
    {
        var frame = reader.Read();
        Console.WriteLine($"{frame.StartTime:HH:mm:ss.fff} {frame.MajorFormat} {frame.FrameType} {frame.Length} bytes");
    }
    reader.EndStreaming();
    return 0;
}
catch (Exception e) when (e is NotSupportedException || e.InnerException is NotSupportedException)
{
    Console.WriteLine($"FFmpeg 7 (libavformat.so.61) could not be loaded from '{ffmpeg.RootPath}' or the library path: {(e.InnerException ?? e).Message}");
    return 1;
}
