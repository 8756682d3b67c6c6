using Telvonex.Aiv.RecordingEngineAmp;
using Telvonex.Aiv.Windows;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.AivWindows;

/// <summary>
/// The recording engine as the tests of the program use it (IRecordingEngine from Main's
/// container), recording camera stand-ins over RTSP tunnelled in HTTP.
/// </summary>
public class RecordingEngineTests
{
    [Fact]
    public async Task Two_streams_are_recorded_into_the_storage_and_reported()
    {
        await using var camera1 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        await using var camera2 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();
        var config = VerificationTests.Request(camera1, camera2);
        var engine = container.Resolve<IRecordingEngine>();

        // StartAsync must report success here. The storers come from the same storage settings
        // whose directory the file checks below search.
        Assert.True(await engine.StartAsync("s1", Streamers(container, config), Converter.ToStorerList(config.TestData.StorageSettings), new RecordingEngineSettings()));
        // Within these five seconds each stream must get past ten received frames and each file
        // past ten video frames, or the asserts below fail.
        await Task.Delay(TimeSpan.FromSeconds(5));
        var test = container.Resolve<IAivReportFormatService>().ConvertXmlRecordings(await engine.StopAsync());

        Assert.False(await engine.IsRunningAsync());
        var streams = test.Subjects.Where(s => s.Type == "Stream").ToList();
        Assert.Equal(2, streams.Count);
        // Error may be null. If it is set, it must hold exactly one entry, since Single throws
        // otherwise, and that entry must have no description.
        Assert.All(streams, s => Assert.Null(s.Error?.Single().Description));
        Assert.All(streams, s => Assert.True(s.Measurable.Single(m => m.Id == "received_frames").Value > 10));
        Assert.True(test.Subjects.Single(s => s.Type == "Storage").Measurable.Single(m => m.Id == "write_rate").Value > 0);
        // Exactly one MP4 per camera must exist anywhere under the storage directory, including
        // its subfolders.
        var files = Directory.GetFiles(config.TestData.StorageSettings[0].Directory, "*.mp4", SearchOption.AllDirectories);
        Assert.Equal(2, files.Length);
        Assert.All(files, f => Assert.True(Telvonex.Tests.MediaStreaming.ContainerTests.ReadVideoFrames(File.ReadAllBytes(f)).Count > 10));

        await engine.CleanUpAsync();
        // Clean-up must remove everything under the storage directory, subfolders included, though
        // the directory itself stays.
        Assert.Empty(Directory.GetFileSystemEntries(config.TestData.StorageSettings[0].Directory));
    }

    [Fact]
    public async Task A_camera_that_gives_no_stream_is_error_211_and_fails_the_evaluation()
    {
        var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();
        var config = VerificationTests.Request(camera);
        // The camera is disposed after its address went into the request, so the engine gets no
        // stream from it. For that reason the start result is not asserted.
        await camera.DisposeAsync();
        var engine = container.Resolve<IRecordingEngine>();

        await engine.StartAsync("s2", Streamers(container, config), Converter.ToStorerList(config.TestData.StorageSettings), new RecordingEngineSettings());
        await Task.Delay(TimeSpan.FromSeconds(1));
        var test = container.Resolve<IAivReportFormatService>().ConvertXmlRecordings(await engine.StopAsync());

        var stream = test.Subjects.Single(s => s.Type == "Stream");
        Assert.Equal(211, stream.Error.Single().ErrorCode);
        // Even with an empty criteria list, the evaluation must return false for a report whose
        // stream carries this error.
        Assert.False(container.Resolve<ITestEvaluationService>().EvaluateTestResults(test, new List<AivTestCriterion>()));
        await engine.CleanUpAsync();
    }

    /// <summary>
    /// Both tests build streamers from the request's device settings, using the URL builder from
    /// the same container as the engine.
    /// </summary>
    private static IReadOnlyList<Aiv.RecordingEngineAmp.Streaming.Streamer> Streamers(Telvonex.DependencyInjection.IContainer container, AivConfig config)
    {
        return Converter.ToStreamerList(config.TestData.DeviceSettings, 10, container.Resolve<IAivUrlBuilder>());
    }
}
