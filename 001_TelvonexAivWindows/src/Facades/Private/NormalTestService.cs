/*
 * Runs the normal-conditions test: it requests camera snapshots in the background, records every
 * configured streamer into the storers for the configured test time while reporting progress once
 * a second, and then reads the recording engine's report. The report is checked against the test
 * criteria, and the snapshots are awaited and attached only when the final result is built. When
 * the engine yields no report, the step is marked failed and an empty Test is returned without
 * waiting for the snapshots.
 */
namespace Telvonex.Aiv.Windows.Facades.Private
{
    using Telvonex.Aiv.RecordingEngineAmp;
    using Telvonex.Aiv.RecordingEngineAmp.Storage;
    using Telvonex.Aiv.RecordingEngineAmp.Streaming;
    using Telvonex.Aiv.Windows.Logic;
    using Telvonex.Core.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal class NormalTestService : ITestService
    {
        private const string Normal = "Normal";

        private readonly IRecordingEngine recordingEngine;
        private readonly ITestEvaluationService testEvaluationService;
        private readonly RecordingEngineSettings recordingEngineSettings;
        private readonly IAivReportFormatService reportFormatService;
        private readonly IReadOnlyList<AivDeviceSettings> deviceSettings;
        private readonly IAivBranenorService branenorService;
        private readonly TimeSpan testTime;
        private readonly IReadOnlyList<AivTestCriterion> testCriteria;
        private readonly List<Streamer> streamers;
        private readonly List<Storer> storers;
        private readonly TimeSpan iterationLength = TimeSpan.FromSeconds(1.0);

        public NormalTestService(
            IRecordingEngine recordingEngine,
            ITestEvaluationService testEvaluationService,
            RecordingEngineSettings recordingEngineSettings,
            IAivReportFormatService reportFormatService,
            IReadOnlyList<AivDeviceSettings> deviceSettings,
            IAivBranenorService branenorService,
            List<Streamer> streamers,
            List<Storer> storers,
            TimeSpan testTime,
            IReadOnlyList<AivTestCriterion> testCriteria)
        {
            this.recordingEngine = recordingEngine;
            this.testEvaluationService = testEvaluationService;
            this.recordingEngineSettings = recordingEngineSettings;
            this.reportFormatService = reportFormatService;
            this.deviceSettings = deviceSettings;
            this.branenorService = branenorService;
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
            Log.Debug("Starting Aiv Normal conditions test");

            // Not awaited here, so snapshots are gathered while the recording runs; only
            // EvaluateTestAsync awaits this task.
            Task<List<Subject>> snapshotsTasks = branenorService.GetSnapshotsAsync(this.deviceSettings, ct);

            var currentStep = new AivStep("normal", StepType.Test, StateType.Running, 0);
            await progressCallbackAsync(currentStep);
            await recordingEngine.StartAsync(
                Guid.NewGuid().ToString(),
                this.streamers,
                this.storers,
                recordingEngineSettings);

            await Log.Context(async () =>
            {
                Log.Info($"Run tests for time {this.testTime}");
                TimeSpan timeRemaining = this.testTime;
                // The check is >= zero, so the loop makes one more pass than whole seconds in
                // testTime: for 10 s, remaining goes 10, 9, …, 0, giving 11 delays. It also ends
                // early once the engine stops running, and a cancelled ct makes Task.Delay throw
                // out of RunAsync.
                while (timeRemaining >= TimeSpan.Zero && await recordingEngine.IsRunningAsync())
                {
                    await Task.Delay(this.iterationLength, ct);
                    // Progress is computed before subtracting, so the first report is 0% and the
                    // pass at remaining 0 reports 100%.
                    currentStep.ProgressPercent = CalculateCurrentProgress(timeRemaining);

                    timeRemaining = timeRemaining.Subtract(this.iterationLength);

                    await progressCallbackAsync(currentStep);
                }
            });

            Test test = await reportFormatService.GetTestsAsync(recordingEngine);

            currentStep.ProgressPercent = 100;
            if (test != null)
            {
                return await EvaluateTestAsync(test, currentStep, snapshotsTasks, progressCallbackAsync);
            }
            else
            {
                currentStep.StateType = StateType.Failed;
                await progressCallbackAsync(currentStep);

                return new Test();
            }
        }

        /// <summary>
        /// For testTime 10 s and 4 s remaining: 100 * (10 - 4) / 10 = 60.
        /// </summary>
        private int CalculateCurrentProgress(TimeSpan timeRemaining)
            => (int)(100 * (this.testTime - timeRemaining).TotalSeconds / this.testTime.TotalSeconds);

        private async Task<Test> EvaluateTestAsync(
            Test test,
            AivStep currentStep,
            Task<List<Subject>> snapshotsTasks,
            ProgressCallbackAsync progressCallbackAsync)
        {
            // A failed evaluation yields NotPassed only when IsCriterionLimitMet also holds.
            // Otherwise it falls through and is reported as Passed.
            if (!testEvaluationService.EvaluateTestResults(test, this.testCriteria))
            {
                // Error subjects are mapped to streamers by Id, and subjects with no matching
                // streamer are dropped from this list.
                List<Streamer> errorStreams = test.Subjects
                    .Where(stream => stream.Error?.Length > 0)
                    .Select(stream => streamers.Find(s => s.Id == stream.Id))
                    .Where(stream => stream != null)
                    .ToList();

                if (testEvaluationService.IsCriterionLimitMet(test))
                {
                    List<string> errorDescriptions = GetErrorDescriptions(test);
                    LogErrorDescriptions(errorStreams, errorDescriptions);

                    currentStep.StateType = StateType.NotPassed;
                    // This overload hands the streams with errors to the progress callback along
                    // with the step.
                    await progressCallbackAsync(currentStep, errorStreams);
                    // Both outcomes await the snapshot task only here, once the recording has
                    // finished.
                    return reportFormatService.SetTestResult(test, Normal, TestResult.NotPassed, await snapshotsTasks);
                }
            }

            currentStep.StateType = StateType.Passed;
            await progressCallbackAsync(currentStep);
            return reportFormatService.SetTestResult(test, Normal, TestResult.Passed, await snapshotsTasks);
        }

        /// <summary>
        /// Takes the Description of the first error of each subject that has errors, in the order
        /// of test.Subjects.
        /// </summary>
        private List<string> GetErrorDescriptions(Test test)
            => test.Subjects
                .Where(stream => stream.Error?.Length > 0)
                .Select(stream => stream.Error.First().Description)
                .ToList();

        private void LogErrorDescriptions(
            IReadOnlyList<Streamer> errorStreams,
            List<string> errorDescriptions)
        {
            // Pairs each stream with the description at the same index in the two lists.
            for (int i = 0; i < errorStreams.Count; i++)
            {
                Log.Warn($"Aiv encountered an issue with the stream: {errorStreams[i].Url}, recording engine returned error: \"{errorDescriptions[i]}\"");
            }
        }
    }
}
