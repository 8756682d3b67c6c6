/*
 * Runs the verification program end to end against in-process camera servers started on ports the
 * OS picks (Port = 0). Each test builds a config from the sample request with Request. It then
 * either passes a request file and an output folder to Aiv.RunAsync, or resolves services from
 * Aiv.BuildContainer and calls them directly. Outcomes are read from the exit code, the XML and
 * HTML reports, and each camera server's exposure parameter, which the low-light test changes and
 * then has to put back. DigestRefusingParamClient replaces the device client to record the order
 * of security modes tried when digest is refused.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text.Json;
using System.Xml.Serialization;
using global::IxtaLin;
using global::IxtaLin.Param;
using global::IxtaLin.Param.ParameterDefinitions;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Aiv.Windows.Logic.Private;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.AivWindows;

/// <summary>
/// Runs alone: Main ends on any task that faults through 010's static TaskFaulted, which other
/// parts' tests raise.
/// </summary>
[CollectionDefinition("AIV verification", DisableParallelization = true)]
public class AivVerificationCollection
{
}

/// <summary>
/// The program against camera stand-ins (stubs/camera, started here on free ports), through
/// Main's own composition. One collection: the runs share the exposure backup file beside the
/// program.
/// </summary>
[Collection("AIV verification")]
public class VerificationTests
{
    /// <summary>
    /// Parameter path read and written on the camera servers to see whether an exposure change was
    /// undone.
    /// </summary>
    private const string ExposureValue = "root.ImageSource.I0.Sensor.ExposureValue";

    /// <summary>
    /// The camera holds "0" and the backup file says "42". Restoring has to write 42 to the device
    /// at the address and port in the file, and then delete the file.
    /// </summary>
    [Fact]
    public async Task Restore_after_a_crash_puts_back_the_exposure_left_in_the_backup_file()
    {
        await using var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        camera.State.Parameters.Set(ExposureValue, "0");
        var config = Request(camera);
        // One JSON entry for this camera: its address, the port it was given, and "42" as the
        // value to restore. It is written beside the program, where
        // AivBackupService.BackupFilePath points.
        File.WriteAllText(AivBackupService.BackupFilePath,
            JsonSerializer.Serialize(new[] { new { Address = "127.0.0.1", Port = camera.Port, Values = new[] { "42" } } }));
        // Built through the program's own composition, so the test uses the same service wiring as
        // Main.
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();

        Assert.True(await container.Resolve<IAivService>().RestoreExposureAfterCrashAsync(config.TestData.DeviceSettings));

        Assert.Equal("42", camera.State.Parameters.Get(ExposureValue));
        Assert.False(File.Exists(AivBackupService.BackupFilePath));
    }

    /// <summary>
    /// The camera accepts only root/pass. Reading with a wrong password has to yield one entry
    /// whose value is null, instead of an exception.
    /// </summary>
    [Fact]
    public async Task A_wrong_password_on_a_digest_device_offering_basic_reads_no_exposure_and_does_not_fault()
    {
        await using var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();
        var device = new BranenorDevice("127.0.0.1", camera.Port, new NetworkCredential("root", "wrong"), BranenorSecurityMode.HttpDigest);

        var values = await container.Resolve<IAivBranenorService>().GetExposureValuesAsync(new[] { device }, CancellationToken.None);

        // Assert.Single also checks that the device still gets exactly one entry when its read
        // fails.
        Assert.Null(Assert.Single(values).Item2);
    }

    /// <summary>
    /// Without a camera server, the fake client refuses every digest call. The service has to fall
    /// back to basic auth over HTTPS, not plain HTTP.
    /// </summary>
    [Fact]
    public async Task The_basic_retry_of_a_device_without_digest_keeps_https()
    {
        var paramClient = new DigestRefusingParamClient();
        // The first constructor argument is null; only the parameter client is used by the two
        // calls below.
        var service = new AivBranenorService(null, paramClient);
        var device = new BranenorDevice("127.0.0.1", 443, new NetworkCredential("root", "pass"), BranenorSecurityMode.HttpsDigest);

        await service.GetExposureValuesAsync(new[] { device }, CancellationToken.None);
        await service.SetExposureAsync(new[] { Tuple.Create(device, new List<string> { "0" }) }, CancellationToken.None);

        // Expected order: for the read, then again for the write, the digest attempt is refused
        // and retried once as HttpsBasic. That gives four recorded calls.
        Assert.Equal(new[] { BranenorSecurityMode.HttpsDigest, BranenorSecurityMode.HttpsBasic, BranenorSecurityMode.HttpsDigest, BranenorSecurityMode.HttpsBasic }, paramClient.Modes);
    }

    /// <summary>
    /// A full run over both configured tests with two cameras.
    /// </summary>
    [Fact]
    public async Task A_short_run_against_two_stand_ins_passes_and_writes_both_reports()
    {
        await using var camera1 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        await using var camera2 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        // WriteRequest returns the request path and an output folder path that RunAsync is given
        // to fill.
        var (request, output) = WriteRequest(Request(camera1, camera2));

        var exitCode = await global::Telvonex.Aiv.Windows.Aiv.RunAsync(new[] { request, output }, CancellationToken.None);

        // Exit code 0 is expected when every test passes.
        Assert.Equal(0, exitCode);
        var xml = File.ReadAllText(Path.Combine(output, "aiv_report.xml"));
        Assert.Matches("type=\"Normal\"[^>]* result=\"Passed\"", xml);
        Assert.Matches("type=\"LowLight\"[^>]* result=\"Passed\"", xml);
        Assert.Contains("capacity_utilization", xml);
        Assert.Contains("It's verified.", File.ReadAllText(Path.Combine(output, "aiv_report.html")));
        // The low-light test drives the exposure away from its starting value (the abort test sees
        // 0 mid-test). After the run both cameras must read 50 again.
        Assert.Equal("50", camera1.State.Parameters.Get(ExposureValue));
        Assert.Equal("50", camera2.State.Parameters.Get(ExposureValue));
    }

    /// <summary>
    /// The second camera reports no image sources, and its address is set to the loopback host, so
    /// both devices sit on one host. Only the second device's stream may carry error 212 in the
    /// report; the first device's stream must not.
    /// </summary>
    [Fact]
    public async Task A_device_left_out_of_the_low_light_test_leaves_the_stream_of_another_device_on_its_host_in()
    {
        await using var camera1 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        await using var camera2 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        camera2.State.Parameters.Set("root.ImageSource.NbrOfSources", "0");
        var config = Request(camera1, camera2);
        config.TestData.DeviceSettings[1].IpAddress = "127.0.0.1";
        // Keeps only the night test, the one that leaves a device out.
        config.TestData.TestConfiguration.RemoveAll(t => t.Type != TestType.Night);
        var (request, output) = WriteRequest(config);

        await global::Telvonex.Aiv.Windows.Aiv.RunAsync(new[] { request, output }, CancellationToken.None);

        var xml = File.ReadAllText(Path.Combine(output, "aiv_report.xml"));
        Assert.Matches("<tns:Subject id=\"STANDIN0002:1\" type=\"Stream\">\\s*<tns:Error errorCode=\"212\"", xml);
        Assert.DoesNotMatch("<tns:Subject id=\"STANDIN0001:1\" type=\"Stream\">\\s*<tns:Error errorCode=\"212\"", xml);
    }

    /// <summary>
    /// The storage directory is set to a path below an existing file. The directory cannot be
    /// created there, so the low-light test has to end NotPassed and the exit code has to be 1.
    /// </summary>
    [Fact]
    public async Task A_storage_that_cannot_be_written_gives_a_low_light_test_that_did_not_pass()
    {
        await using var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        var config = Request(camera);
        var file = Path.Combine(config.TestData.StorageSettings[0].Directory, "file");
        // An empty file whose path then serves as a parent directory, which the file system
        // refuses.
        File.WriteAllText(file, "");
        config.TestData.StorageSettings[0].Directory = Path.Combine(file, "storage");
        config.TestData.TestConfiguration.RemoveAll(t => t.Type != TestType.Night);
        var (request, output) = WriteRequest(config);

        var exitCode = await global::Telvonex.Aiv.Windows.Aiv.RunAsync(new[] { request, output }, CancellationToken.None);

        Assert.Equal(1, exitCode);
        Assert.Matches("type=\"LowLight\"[^>]* result=\"NotPassed\"", File.ReadAllText(Path.Combine(output, "aiv_report.xml")));
    }

    /// <summary>
    /// A camera shut down mid-run has to turn the normal test into NotPassed, with error 211 or 213
    /// in the report.
    /// </summary>
    [Fact]
    public async Task A_stand_in_stopped_during_the_run_gives_a_stream_that_did_not_pass()
    {
        await using var camera1 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        // Not declared with await using, because it is disposed by hand while the run is in
        // progress.
        var camera2 = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        var (request, output) = WriteRequest(Request(camera1, camera2));

        var run = global::Telvonex.Aiv.Windows.Aiv.RunAsync(new[] { request, output }, CancellationToken.None);
        // Lets the run get going before the camera disappears.
        await Task.Delay(TimeSpan.FromSeconds(2));
        await camera2.DisposeAsync();

        Assert.Equal(1, await run);
        var xml = File.ReadAllText(Path.Combine(output, "aiv_report.xml"));
        Assert.Matches("type=\"Normal\"[^>]* result=\"NotPassed\"", xml);
        Assert.Matches("errorCode=\"21[13]\"", xml);
    }

    /// <summary>
    /// The night test alone, lengthened to 30 s so the abort lands mid-test. The run has to end
    /// Canceled, with every step after the first Canceled, the exposure put back to 50, and the
    /// report saying Canceled.
    /// </summary>
    [Fact]
    public async Task An_aborted_run_reports_its_steps_canceled_and_puts_the_exposure_back()
    {
        await using var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        var config = Request(camera);
        config.TestData.TestConfiguration.RemoveAll(t => t.Type != TestType.Night);
        config.TestData.TestConfiguration[0].TimeSec = 30;
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();
        var service = container.Resolve<IAivService>();
        // StatusChanged may be raised from other threads, so additions to this list are locked.
        var states = new List<StateType>();
        var running = new TaskCompletionSource();
        service.StatusChanged += (_, status) =>
        {
            lock (states)
            {
                states.Add(status.State);
            }

            // Signals once the night step is running and has made progress, which means the
            // exposure has already been changed on the camera.
            if (status.Step.Any(s => s.Name == "night" && s.StateType == StateType.Running && s.ProgressPercent > 0))
            {
                running.TrySetResult();
            }
        };

        using var abort = new CancellationTokenSource();
        await service.StartTestAsync(config, abort.Token);
        // The 30 s limit keeps the test from hanging if the night step never starts.
        await running.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // Mid-test the camera's exposure is 0, so the later check for 50 shows a real restore.
        Assert.Equal("0", camera.State.Parameters.Get(ExposureValue));
        await Task.Delay(300); // inside the test's one-second wait, as Ctrl+C mostly finds it
        // Cancels the start token first and then calls AbortTestAsync, covering both ways a run
        // can be stopped.
        abort.Cancel();
        await service.AbortTestAsync();

        var status = await service.GetStatusAsync();
        Assert.Equal(StateType.Canceled, status.State);
        // The first two distinct states seen must be Deploying and then Running, in that order.
        Assert.Equal(new[] { StateType.Deploying, StateType.Running }, states.Distinct().Take(2));
        Assert.All(status.Step.Skip(1), s => Assert.Equal(StateType.Canceled, s.StateType));
        // The restore can finish after AbortTestAsync returns, so the exposure is polled instead
        // of read once.
        await WaitUntilAsync(() => camera.State.Parameters.Get(ExposureValue) == "50");
        Assert.Contains("result=\"Canceled\"", await service.GetReportAsync());
    }

    /// <summary>
    /// The abort is fired from the status handler the moment the normal step has a result. The
    /// night test that follows must be marked Canceled and never run, so the exposure stays 50.
    /// </summary>
    [Fact]
    public async Task An_abort_between_two_tests_skips_the_next_one_and_stays_canceled()
    {
        await using var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        var config = Request(camera);
        // Removing the stress test leaves the normal test followed by the night test.
        config.TestData.TestConfiguration.RemoveAll(t => t.Type == TestType.Stress);
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();
        var service = container.Resolve<IAivService>();
        // Asynchronous continuations keep code waiting on this task from running inside the status
        // handler that completes it.
        var aborted = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        service.StatusChanged += (_, status) =>
        {
            // TrySetResult returns true only the first time, so AbortTestAsync is called once even
            // though many status events show a result for the normal step.
            if (status.Step.Single(s => s.Name == "normal").StateType is StateType.Passed or StateType.PassedWithErrors or StateType.NotPassed && aborted.TrySetResult())
            {
                // Discarded rather than awaited, so the event handler does not block the run that
                // raised it.
                _ = service.AbortTestAsync();
            }
        };

        await service.StartTestAsync(config, CancellationToken.None);
        await aborted.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // Gives the run time to reach the next test and settle into Canceled before the status is
        // read.
        await Task.Delay(1000);

        var status = await service.GetStatusAsync();
        Assert.Equal(StateType.Canceled, status.State);
        Assert.Equal(StateType.Canceled, status.Step.Single(s => s.Name == "night").StateType);
        Assert.Equal("50", camera.State.Parameters.Get(ExposureValue));
    }

    /// <summary>
    /// A request path that does not exist has to end the run with exit code 2.
    /// </summary>
    [Fact]
    public async Task A_missing_request_file_ends_with_2()
    {
        var folder = Directory.CreateTempSubdirectory("aiv_run_").FullName;

        var exitCode = await global::Telvonex.Aiv.Windows.Aiv.RunAsync(new[] { Path.Combine(folder, "missing.xml"), folder }, CancellationToken.None);

        Assert.Equal(2, exitCode);
    }

    /// <summary>
    /// The Normal test is renamed to "daylight". The run has to fault with exit code 1 and write no
    /// XML report.
    /// </summary>
    [Fact]
    public async Task A_test_named_otherwise_than_its_service_reports_faults_the_run_and_ends_with_1()
    {
        await using var camera = await CameraServer.StartAsync(new CameraOptions { Port = 0, User = "root", Password = "pass" });
        var config = Request(camera);
        config.TestData.TestConfiguration.First(t => t.Type == TestType.Normal).Name = "daylight";
        var (request, output) = WriteRequest(config);

        // The 15 s limit fails the test if the fault leaves the run hanging.
        var exitCode = await global::Telvonex.Aiv.Windows.Aiv.RunAsync(new[] { request, output }, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(15));

        Assert.Equal(1, exitCode);
        Assert.False(File.Exists(Path.Combine(output, "aiv_report.xml")));
    }

    /// <summary>
    /// A device that refuses every digest call as digest not supported and answers the others
    /// with no parameters; it keeps the security mode of each call.
    /// </summary>
    private sealed class DigestRefusingParamClient : IParamClient
    {
        /// <summary>
        /// One entry per Get or Set call, in call order, holding the security mode the device was
        /// called with.
        /// </summary>
        public List<BranenorSecurityMode> Modes { get; } = new();

        public Task<NameValueCollection> GetParametersAsync(BranenorDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null) => Answer(device);

        public Task SetParametersAsync(BranenorDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct) => Answer(device);

        /// <summary>
        /// Calls that the exposure read and write are not expected to make; they throw so that any
        /// use of them shows up as a failure.
        /// </summary>
        public Task<NameValueCollection> GetAllParametersAsync(BranenorDevice device, UserGroup userGroup, CancellationToken ct) => throw new NotSupportedException();

        public Task TrySetParametersAsync(BranenorDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task<string> AddParametersAsync(BranenorDevice device, UserGroup userGroup, string parentGroup, string parameterTemplate, NameValueCollection parameters, CancellationToken ct) => throw new NotSupportedException();

        public Task RemoveParametersAsync(BranenorDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct) => throw new NotSupportedException();

        public Task<ParameterTree> GetParameterDefinitionsAsync(BranenorDevice device, UserGroup userGroup, string filter, CancellationToken ct) => throw new NotSupportedException();

        private Task<NameValueCollection> Answer(BranenorDevice device)
        {
            Modes.Add(device.SecurityMode);
            // Digest modes fail with DigestNotSupportedException. Other modes get an empty
            // collection, so no exposure value is read back.
            return device.SecurityMode.IsDigest() ? Task.FromException<NameValueCollection>(new DigestNotSupportedException()) : Task.FromResult(new NameValueCollection());
        }
    }

    /// <summary>
    /// Polls up to 100 times at 100 ms intervals, about 10 s in all, and fails with an assertion if
    /// the condition still does not hold after that.
    /// </summary>
    private static async Task WaitUntilAsync(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++)
        {
            await Task.Delay(100);
        }

        Assert.True(condition());
    }

    /// <summary>
    /// The request written to a file, and an output folder, as Main takes them.
    /// </summary>
    private static (string Request, string Output) WriteRequest(AivConfig config)
    {
        // A new temp folder per run keeps the request and reports of different tests apart.
        var folder = Directory.CreateTempSubdirectory("aiv_run_").FullName;
        var request = Path.Combine(folder, "request.xml");
        using (var file = File.Create(request))
        {
            // Serialized with the same XmlSerializer type the program reads the request with.
            new XmlSerializer(typeof(AivConfig)).Serialize(file, config);
        }

        // Only the path of "out" is returned; the folder is not created here.
        return (request, Path.Combine(folder, "out"));
    }

    /// <summary>
    /// The sample request, pointed at the given stand-ins (one device each) and a fresh storage
    /// folder, each test lasting testSeconds.
    /// </summary>
    internal static AivConfig Request(params CameraServer[] cameras)
    {
        // The sample's first N devices are kept, one per camera, and each is given that camera's
        // port. If more cameras are passed than the sample has devices, the indexing below throws.
        var config = ReportTests.LoadSampleRequest();
        config.TestData.DeviceSettings = config.TestData.DeviceSettings.Take(cameras.Length).ToList();
        for (var i = 0; i < cameras.Length; i++)
        {
            config.TestData.DeviceSettings[i].Port = cameras[i].Port;
        }

        // A fresh temp directory per call, so leftovers from one run cannot affect the next.
        config.TestData.StorageSettings[0].Directory = Directory.CreateTempSubdirectory("aiv_storage_").FullName;
        // Stress tests last 8 s and every other test 3 s, to keep whole runs short.
        config.TestData.TestConfiguration.ForEach(t => t.TimeSec = t.Type == TestType.Stress ? 8 : 3);
        return config;
    }
}
