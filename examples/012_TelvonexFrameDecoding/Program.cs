// Example of 012_TelvonexFrameDecoding: takes the first group of pictures of an RTSP stream (read through 003),
// decodes the picture at its last frame and writes it as picture.jpg.
// Usage: <rtsp address> [folder of the FFmpeg 7 libraries, else $FFMPEG_ROOT]
using System.Net;
using FFmpeg.AutoGen;
using Telvonex.FfmpegMediaStreaming;
using Telvonex.FrameDecoding;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs;

var address = new Uri(args.Length > 0 ? args[0] : "rtsp://127.0.0.1:8554/test");
ffmpeg.RootPath = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("FFMPEG_ROOT") ?? "";
DynamicallyLoadedBindings.Initialize();
var mediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();

try
{
    var reader = new FfmpegRtspReader(mediaTypeService, new NetworkCredential(), address);
    reader.Start();
    var videoType = mediaTypeService.TryGetVideoType(mediaTypeService.GetMediaTypes(reader.Read()));
    var gop = new List<MediaFrame>();
    for (var frame = reader.Read(); gop.Count == 0 || !(frame.MajorFormat == MajorFormat.Video && frame.IsSyncPoint); frame = reader.Read())
    {
        if (frame.MajorFormat == MajorFormat.Video && (gop.Count > 0 || frame.IsSyncPoint))
            gop.Add(frame);
    }
    reader.EndStreaming();

    // AV1 is read by FFmpeg as it comes, so the decoder needs no OBU service here.
    using var decoder = new FrameDecoder(mediaTypeService, null);
    decoder.Initialize(videoType, MatrixCoefficient.Bt709);
    decoder.DecodeOne(gop, gop[^1].StartTime, bitmap =>
    {
        File.WriteAllBytes("picture.jpg", BitmapHelper.CreateJpegFromBitmap(bitmap, 90));
        Console.WriteLine($"{gop.Count} frames decoded, picture.jpg is {bitmap.Width}x{bitmap.Height}");
    });
    return 0;
}
catch (Exception e) when (e is NotSupportedException || e.InnerException is NotSupportedException)
{
    Console.WriteLine($"FFmpeg 7 (libavcodec.so.61) could not be loaded from '{ffmpeg.RootPath}' or the library path: {(e.InnerException ?? e).Message}");
    return 1;
}
