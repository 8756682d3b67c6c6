namespace Telvonex.Aiv.Windows.Facades.Private
{
    using Telvonex.Aiv.RecordingEngineAmp;
    using Telvonex.Aiv.RecordingEngineAmp.Storage;
    using Telvonex.Aiv.RecordingEngineAmp.Streaming;
    using Telvonex.Aiv.Windows.Logic;
    using Telvonex.Core.Logging;
    using IxtaLin;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This test will set exposure values and put camera in low lighr conditions
    /// During evaluation, the test service looks for device errors and exclude those devices
    /// During the test, eval will look for stream errors and exclude those streams which returns errors.
    /// After the test, the entire test result is reported. 
    /// </summary>
    internal class LowLightTestService : ITestService
    {
        private const int DeviceUnableToSimulateLowLightConditions = 212;
        private const string LowLight = "LowLight";

        private static readonly TimeSpan IterationLength = TimeSpan.FromSeconds(1);

        private readonly IRecordingEngine recordingEngine;
        private readonly ITestEvaluationService testEvaluationService;
        private readonly RecordingEngineSettings recordingEngineSettings;
        private readonly IAivReportFormatService reportFormatService;
        private readonly IAivBranenorService branenorService;
        private readonly IAivBackupService backupService;
        private readonly IReadOnlyList<AivTestCriterion> testCriteria;
        private readonly TimeSpan testTime;
        private readonly List<BranenorDevice> branenorDevices;
        private readonly List<Streamer> streamers;
        private readonly List<Storer> storers;

        public LowLightTestService(
            IAivBackupService backupService,
            IRecordingEngine recordingEngine,
            ITestEvaluationService testEvaluationService,
            RecordingEngineSettings recordingEngineSettings,
            IAivReportFormatService reportFormatService,
            IAivBranenorService branenorService,
            List<BranenorDevice> branenorDevices,
            List<Streamer> streamers,
            List<Storer> storers,
            TimeSpan testTime,
            IReadOnlyList<AivTestCriterion> testCriteria)
        {
            this.backupService = backupService;
            this.recordingEngine = recordingEngine;
            this.testEvaluationService = testEvaluationService;
            this.recordingEngineSettings = recordingEngineSettings;
            this.reportFormatService = reportFormatService;
            this.branenorService = branenorService;
            this.branenorDevices = branenorDevices;
            this.streamers = streamers;
            this.storers = storers;
            this.testTime = testTime;
            this.testCriteria = testCriteria;
        }

        public async Task<Test> RunAsync(
            ProgressCallbackAsync progressCallbackAsync,
            List<Streamer> notPassedStreams,
            CancellationToken ct)
        {
            AivStep currentStep = new AivStep("night", StepType.Test, StateType.Running, 0);
            await progressCallbackAsync(currentStep);
            Log.Debug("Getting exposure values for low light tests");

            // Returns one entry per device with its current exposure values, which are written to
            // a backup and later restored.
            List<Tuple<BranenorDevice, List<string>>> previousExposureValues =
                await branenorService.GetExposureValuesAsync(branenorDevices, ct);

            // The backup is written before any camera is changed, so that a failed write stops the
            // test while every device still has its original exposure.
            if (!SaveBackUpToFile(previousExposureValues))
            {
                currentStep.StateType = StateType.Failed;
                // The step is set to Failed here but never reported through the progress callback,
                // and the empty Test is returned as it is.
                return new Test();
            }

            // Each device keeps as many values as it had before, but every value becomes "0"; a
            // null value (a source that gave none) and a device with a null value list keep null.
            var temporaryExposureValues = CreateTemporaryExposureValues(previousExposureValues);
            return await RunTestAsync(progressCallbackAsync, currentStep, temporaryExposureValues, ct);
        }

        private async Task<Test> RunTestAsync(
            ProgressCallbackAsync progressCallbackAsync,
            AivStep currentStep,
            List<Tuple<BranenorDevice, List<string>>> temporaryExposureValues,
            CancellationToken ct)
        {
            // The finally block restores exposure and removes the backup on every exit path,
            // including the early return, a cancellation in Task.Delay and an exception.
            try
            {
                // Changing exposure settings for devices
                // Some devices will fail to change exposure settings 
                // Some devices may have lost network connectivity
                var settingsChanged = await branenorService.SetExposureAsync(temporaryExposureValues, ct);
                LogExcludedDevices(settingsChanged);
                // Only streams whose URL holds the address and port of a device being changed are
                // kept, minus those of devices listed in settingsChanged.
                var currentStreamers = GetCurrentStreamers(temporaryExposureValues, settingsChanged);
                // Only devices whose result is FailedToSetParameters are reported as errors; other
                // excluded devices are only logged.
                var excludedWithErrors = GetStreamersWithErrors(settingsChanged);

                // If it is impossible to set the values, or there are no devices left, skip further steps in test
                if (currentStreamers.Count == 0)
                {
                    // Mark step as completed and return empty Test entity, or one holding the stream errors
                    currentStep.ProgressPercent = 100;
                    currentStep.StateType = excludedWithErrors.Any() ? StateType.PassedWithErrors : StateType.Passed;
                    await progressCallbackAsync(currentStep);

                    return excludedWithErrors.Any() ? AddErrorsToTest(new Test(), excludedWithErrors) : new Test();
                }

                await recordingEngine.StartAsync(Guid.NewGuid().ToString(), currentStreamers, storers, recordingEngineSettings);

                TimeSpan timeRemaining = this.testTime;
                // The loop runs one more pass than whole seconds in testTime, for example 31
                // passes for 30 seconds, because it also runs when timeRemaining is exactly zero;
                // it ends early if the engine stops.
                while (timeRemaining >= TimeSpan.Zero && await recordingEngine.IsRunningAsync())
                {
                    await Task.Delay(IterationLength, ct);
                    // Progress is computed before the subtraction, so the first pass reports 0 and
                    // the last pass reports 100.
                    currentStep.ProgressPercent = CalculateCurrentProgress(timeRemaining);

                    timeRemaining = timeRemaining.Subtract(IterationLength);

                    await progressCallbackAsync(currentStep);
                }

                var test = await reportFormatService.GetTestsAsync(recordingEngine);

                currentStep.ProgressPercent = 100;
                if (test != null)
                {
                    return await EvaluateTestAsync(test, currentStep, excludedWithErrors, progressCallbackAsync);
                }

                currentStep.StateType = StateType.Failed;
                await progressCallbackAsync(currentStep);
                // The error entries are still added when no report is available, so streams that
                // failed to change settings are not lost.
                return AddErrorsToTest(new Test(), excludedWithErrors);
            }
            finally
            {
                // Restore to default, after test are concluded, this will set camera back to normal conditions
                await branenorService.RestoreExposureValuesAsync();
                backupService.CleanupExposureBackup();
            }
        }

        /// <summary>
        /// The result is a lazy query that is enumerated again for every streamer, and it matches
        /// a stream to a device by the host and port of its URL, the host case-insensitively.
        /// </summary>
        private IReadOnlyList<Streamer> GetStreamersWithErrors(List<Tuple<BranenorDevice, LowLightSettingsResult>> excludedDevices)
        {
            var devices = excludedDevices
                .Where(device => device.Item2 == LowLightSettingsResult.FailedToSetParameters)
                .Select(device => device.Item1);

            return streamers
                .Where(stream => devices.Any(device => IsStreamOf(stream, device)))
                .ToArray();
        }

        /// <summary>
        /// Only DirectoryNotFoundException is caught; any other exception from the write leaves
        /// RunAsync before the step can be marked Failed.
        /// </summary>
        private bool SaveBackUpToFile(List<Tuple<BranenorDevice, List<string>>> previousExposureValues)
        {
            try
            {
                backupService.WriteDownExposureBackupData(previousExposureValues);
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error($"Could not write exposure values to file, error: {ex.Message}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Log devices that failed to set low light settings. Could be offline or other errors.
        /// </summary>
        /// <param name="excludingList"></param>
        private static void LogExcludedDevices(List<Tuple<BranenorDevice, LowLightSettingsResult>> excludingList)
        {
            foreach (var deviceTuple in excludingList)
            {
                Log.Info($"AIV was unable to set exposure value for {deviceTuple.Item1.Address}, excluding device from low light test");
            }
        }

        /// <summary>
        /// The result is whole percent, truncated: with testTime 30 s and 12 s remaining, 100 * 18
        /// / 30 gives 60. A zero testTime divides by zero and gives NaN before the cast.
        /// </summary>
        private int CalculateCurrentProgress(TimeSpan timeRemaining)
            => (int)(100 * (this.testTime - timeRemaining).TotalSeconds / this.testTime.TotalSeconds);

        private async Task<Test> EvaluateTestAsync(
            Test test,
            AivStep currentStep,
            IReadOnlyList<Streamer> excludedWithErrors,
            ProgressCallbackAsync progressCallbackAsync)
        {
            // A failed evaluation only gives NotPassed when the criterion limit is also met;
            // otherwise control falls through to the pass branch.
            if (!testEvaluationService.EvaluateTestResults(test, testCriteria))
            {
                if (testEvaluationService.IsCriterionLimitMet(test))
                {
                    LogErrorDescriptions(test);
                    currentStep.StateType = StateType.NotPassed;
                    await progressCallbackAsync(currentStep);
                    return AddErrorsToTest(reportFormatService.SetTestResult(test, LowLight, TestResult.NotPassed), excludedWithErrors);
                }
            }

            // Streams that could not be put into low light turn a pass into PassedWithErrors, and
            // AddErrorsToTest then sets the test result itself to NotPassed.
            currentStep.StateType = excludedWithErrors.Any() ? StateType.PassedWithErrors : StateType.Passed;
            await progressCallbackAsync(currentStep);
            return AddErrorsToTest(reportFormatService.SetTestResult(test, LowLight, TestResult.Passed), excludedWithErrors);
        }

        /// <summary>
        /// Update collection of Streamers that are eligible to run LowLight test.
        /// Include streamers for devices where current exposure values are confirmed that they are going to be changed in Low Light test.
        /// Exclude devices where there were errors while applying exposure values. 
        /// </summary>
        private List<Streamer> GetCurrentStreamers(
            List<Tuple<BranenorDevice, List<string>>> temporaryExposureValues,
            List<Tuple<BranenorDevice, LowLightSettingsResult>> excludingList)
        {
            var currentStreamers = new List<Streamer>();
            // This is a cross join of devices and streamers matched by the host and port of the
            // URL, so a stream is added once for each device listed with its host and port.
            currentStreamers.AddRange(temporaryExposureValues
                .SelectMany(deviceTuple => streamers, (deviceTuple, s) => new { deviceTuple, s })
                .Where(a => IsStreamOf(a.s, a.deviceTuple.Item1))
                .Select(a => a.s));

            foreach (var deviceTuple in excludingList)
            {
                currentStreamers.RemoveAll(x => IsStreamOf(x, deviceTuple.Item1));
            }

            return currentStreamers;
        }

        /// <summary>
        /// A stream's URL is built from its device's address and port.
        /// </summary>
        private static bool IsStreamOf(Streamer stream, BranenorDevice device)
            => string.Equals(stream.Url.Host, device.Address, StringComparison.OrdinalIgnoreCase) && stream.Url.Port == device.Port;

        private static List<Tuple<BranenorDevice, List<string>>> CreateTemporaryExposureValues(List<Tuple<BranenorDevice, List<string>>> previousExposureValues)
        {
            var temporaryExposureValues = new List<Tuple<BranenorDevice, List<string>>>();
            foreach (Tuple<BranenorDevice, List<string>> tuple in previousExposureValues)
            {
                // The number of values is kept so that each parameter gets its own replacement
                // value.
                List<string> temporaryList = tuple.Item2?.Select(s => s == null ? null : "0").ToList();
                temporaryExposureValues.Add(Tuple.Create(tuple.Item1, temporaryList));
            }

            return temporaryExposureValues;
        }

        private static Test AddErrorsToTest(Test test, IReadOnlyList<Streamer> notPassedStreams)
        {
            // A test whose Result is still the default value is replaced by a placeholder with no
            // subjects and a device error code, and its Result is set to Passed before the stream
            // errors are applied.
            if (test.Result == default(TestResult))
            {
                test = new Test()
                {
                    Subjects = new Subject[0],
                    Type = LowLight,
                    Duration = 0,
                    Result = TestResult.Passed,
                    Error = new[]
                    {
                        new Error {ErrorCode = DeviceUnableToSimulateLowLightConditions }
                    }
                };
            }

            // Subjects is copied into a list so that entries can be appended; it must not be null
            // here.
            var subjects = test.Subjects.ToList();

            if (notPassedStreams.Any())
            {
                // Any stream that could not be put into low light marks the whole test NotPassed
                // and adds a "Stream" subject with code 212.
                test.Result = TestResult.NotPassed;
                foreach (var notPassedStream in notPassedStreams)
                {
                    subjects.Add(new Subject
                    {
                        Id = notPassedStream.Id,
                        Type = "Stream",
                        Error = new[]
                        {
                            new Error {ErrorCode = DeviceUnableToSimulateLowLightConditions }
                        }
                    });
                }
            }

            test.Subjects = subjects.ToArray();
            return test;
        }

        private static List<string> GetErrorDescriptions(Test test)
          => test.Subjects
                 .Where(stream => stream.Error?.Length > 0)
                 .Select(stream => stream.Error.First().Description)
                 .ToList();

        private void LogErrorDescriptions(Test test)
        {
            foreach (var subject in test.Subjects)
            {
                if (subject.Error?.Length > 0)
                {
                    // Find returns null when no streamer has this Id, as for a storage subject,
                    // and the log line then shows no URL.
                    var stream = streamers.Find(x => x.Id == subject.Id);
                    // FirstOrDefault cannot return null here because Length > 0 has already been
                    // checked; a null Description is logged as an empty string.
                    var errorDescription = subject.Error?.FirstOrDefault().Description ?? "";
                    Log.Warn($"Telvonex Installation Verifier encountered an issue with the stream: {stream?.Url}, recording engine returned error: \"{errorDescription}\"");
                }
            }
        }
    }
}
