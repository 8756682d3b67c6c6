// Example for 008_TelvonexMediaStreaming: receives a camera's stream over RTSP tunnelled in HTTP
// (Basic or Digest as the server asks), counts the frames for a few seconds and records them to
// an MP4 file. Start the stand-in first:  /usr/bin/python3 stubs/rtsp/rtsp_server.py 16554 digest user pass
// then:  dotnet run --project examples/008_TelvonexMediaStreaming [http://127.0.0.1:16554/test] [user] [pass] [out.mp4] [seconds]
using System.Net;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Containers.Mp4;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;

var url = new Uri(args.Length > 0 ? args[0] : "http://127.0.0.1:16554/test");
var credentials = new NetworkCredential(args.Length > 1 ? args[1] : "user", args.Length > 2 ? args[2] : "pass");
var outputPath = args.Length > 3 ? args[3] : "recording.mp4";
var seconds = args.Length > 4 ? int.Parse(args[4]) : 5;

using var file = File.Create(outputPath);
var fileOutput = new FileOutput(file);
var mp4Writer = new Mp4FileWriter(position => file.Position = (long)position) { Output = fileOutput };
var counter = new FrameCounter(mp4Writer);

var rtspUrl = new UriBuilder(url) { Scheme = "rtsp" }.Uri;
var configuration = new HttpRtspClientConfiguration(
    new RtspClientSessionParameters(rtspUrl, "Telvonex example"),
    new HttpConnectionConfiguration(url, credentials, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30), "Telvonex example"),
    ClockDriftSettings.Inactive, 100);

using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(seconds));
try
{
    await HttpRtspClientInitializer.StreamAsync(new ByteFilterThread(), counter, () => Console.WriteLine($"Streaming from {url}"),
        configuration, new FilterThreadRunnerService(), cts.Token);
}
catch (OperationCanceledException)
{
}
catch (MediaException e)
{
    Console.Error.WriteLine(e.Message);
    file.Close();
    File.Delete(outputPath);
    return 1;
}

Console.WriteLine($"{counter.VideoFrames} video frames ({counter.SyncPoints} key frames), {counter.AudioFrames} audio frames");
Console.WriteLine($"Recorded {new FileInfo(outputPath).Length} bytes to {outputPath}");
return 0;

/// <summary>Counts the frames on their way to the MP4 writer.</summary>
internal sealed class FrameCounter(IWriteFilter<MediaFrame> output) : IWriteFilter<MediaFrame>
{
    public int VideoFrames { get; private set; }
    public int SyncPoints { get; private set; }
    public int AudioFrames { get; private set; }

    public void Start() => output.Start();

    public void Stop() => output.Stop();

    public void Write(MediaFrame mediaItem)
    {
        if (mediaItem.MajorFormat == MajorFormat.Video)
        {
            VideoFrames++;
            SyncPoints += mediaItem.IsSyncPoint ? 1 : 0;
        }
        else if (mediaItem.MajorFormat == MajorFormat.Audio)
        {
            AudioFrames++;
        }

        output.Write(mediaItem);
    }
}

/// <summary>Writes what the MP4 writer produces to the file.</summary>
internal sealed class FileOutput(Stream stream) : IWriteFilter<DataSpan>
{
    public void Start()
    {
    }

    public void Stop() => stream.Flush();

    public void Write(DataSpan mediaItem) => stream.Write(mediaItem.ToByteArray());
}
