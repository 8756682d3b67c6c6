/*
 * Runs the stress test as up to four equal parts, each starting a new recording session with every
 * stream so far plus a copy of the active streams whose URL compression value is raised by one.
 * Streams listed as not passed are first removed from the streamer list, which
 * TestServiceConverter also gives to the other test services. After each part the engine's Test is
 * read and judged against the criteria, and a missing Test or a part with erroring streams ends
 * the loop. Progress goes through one AivStep, and the combined result holds every part's Test
 * plus the measurables from EvaluateStressTest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Aiv.RecordingEngineAmp;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    using Telvonex.Aiv.RecordingEngineAmp.Storage;

    internal class StressTestService : ITestService
    {
        /// <summary>
        /// Wait between progress updates; with one-second steps the loop runs once per second of
        /// part length.
        /// </summary>
        private readonly TimeSpan iterationLength = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Number of parts the test time is split into; the progress formula gives each part 25
        /// percent, which only adds up to 100 for this value of four.
        /// </summary>
        private const int StressTestRuns = 4;
        private const string Stress = "Stress";
        private readonly IRecordingEngine recordingEngine;
        private readonly ITestEvaluationService testEvaluationService;
        private readonly RecordingEngineSettings recordingEngineSettings;
        private readonly IAivReportFormatService reportFormatService;
        private readonly TimeSpan testTime;
        private readonly IReadOnlyList<AivTestCriterion> testCriteria;
        private readonly ITimeService timeService;
        private readonly List<Storer> storers;
        /// <summary>
        /// Not readonly: RunAsync removes entries from this list in place, and RunPartTestAsync
        /// replaces it with each part's higher-compression copies.
        /// </summary>
        private List<Streamer> streamers;

        public StressTestService(IRecordingEngine recordingEngine, ITestEvaluationService testEvaluationService,
            RecordingEngineSettings recordingEngineSettings, IAivReportFormatService reportFormatService,
            List<Streamer> streamers, List<Storer> storers, TimeSpan testTime,
            IReadOnlyList<AivTestCriterion> testCriteria, ITimeService timeService)
        {
            this.recordingEngine = recordingEngine;
            this.testEvaluationService = testEvaluationService;
            this.recordingEngineSettings = recordingEngineSettings;
            this.reportFormatService = reportFormatService;
            this.streamers = streamers;
            this.storers = storers;
            this.testTime = testTime;
            this.testCriteria = testCriteria;
            this.timeService = timeService;
        }

        /// <summary>
        /// RemoveAll changes the list passed to the constructor in place, so the removed streams
        /// are also gone for every other holder of that list.
        /// </summary>
        public async Task<Test> RunAsync(ProgressCallbackAsync progressCallbackAsync, List<Streamer> notPassedStreams,
            CancellationToken ct)
        {
            // Stress test should not run streams that have failed.
            _ = streamers.RemoveAll(notPassedStreams.Contains);

            Log.Debug($"Starting {nameof(Aiv)} Stress test");

            var currentStep = new AivStep("stress", StepType.Test, StateType.Running);
            await progressCallbackAsync(currentStep);

            // Holds every stream started so far: the originals now, then one more set of
            // manipulated copies per part, so part i starts (i + 2) times the original count.
            var tmpStreamers = new List<Streamer>();

            tmpStreamers.AddRange(streamers);
            // Whole seconds per part, truncated: 130 s gives 32 s parts, so 2 s of the configured
            // time never run; below 4 s it is 0 and each part skips the wait loop.
            var intervallTimeSec = (int) (testTime.TotalSeconds / StressTestRuns);
            var partTestList = new List<Test>();

            // Stops at the first part that returns false; parts already added to partTestList stay
            // in the result.
            for (var i = 0; i < StressTestRuns; i++)
            {
                var notPassed =
                    !await RunPartTestAsync(tmpStreamers, intervallTimeSec, currentStep, progressCallbackAsync, i,
                        partTestList, ct);
                if (notPassed)
                {
                    break;
                }
            }

            // Runs even after an early stop, leaving the step at 100 percent with state Passed.
            await ReportTestFinishedAsync(currentStep, progressCallbackAsync);

            // Result is always Passed with the full configured duration; StartTime is taken here,
            // after the parts have run, and the per-part outcomes are in Tests.
            return new Test
            {
                Type = Stress,
                Result = TestResult.Passed,
                Duration = testTime.TotalSeconds,
                Tests = partTestList.ToArray(),
                Id = Guid.NewGuid().ToString(),
                StartTime = timeService.GetNow(),
                Measurable = testEvaluationService.EvaluateStressTest(partTestList, StressTestRuns).ToArray(),
            };
        }

        /// <summary>
        /// Runs one part and returns whether the loop may continue: false when no Test could be
        /// read or when evaluation found erroring streams.
        /// </summary>
        private async Task<bool> RunPartTestAsync(List<Streamer> tmpStreamers, int intervallTimeSec, AivStep currentStep,
      ProgressCallbackAsync progressCallbackAsync, int stressTestIndex, List<Test> partTestList, CancellationToken ct)
        {
            // Parts compound: every part raises compression by one more than the previous part
            // did, so 30 becomes 31, then 32.
            streamers = ManipulateStreams(streamers);
            tmpStreamers.AddRange(streamers);
            // Each part gets a fresh session id, and the wait loop below ends early once
            // IsRunningAsync reports false.
            await recordingEngine.StartAsync(Guid.NewGuid().ToString(), tmpStreamers, storers, recordingEngineSettings);

            // RunStressTest
            for (var secondsRemaining = intervallTimeSec; secondsRemaining > 0 && (await recordingEngine.IsRunningAsync()); secondsRemaining--)
            {
                // A cancelled token makes Task.Delay throw here, so the part ends without reading
                // a Test.
                await Task.Delay(iterationLength, ct);
                // Part index times 25 plus this part's share of its 25 percent, using integer
                // division: with 30 s parts and index 1 it reports 25 after the first second and
                // 49 at the last.
                currentStep.ProgressPercent = (25 * stressTestIndex) +
                    100 * (intervallTimeSec - secondsRemaining) / (intervallTimeSec * StressTestRuns);
                await progressCallbackAsync(currentStep);
            }

            // Reads the results of the part just run; null marks the step Failed and stops the
            // stress test.
            var test = await reportFormatService.GetTestsAsync(recordingEngine);
            if (test == null)
            {
                currentStep.StateType = StateType.Failed;
                return false;
            }

            if (!EvaluateTest(test, currentStep, partTestList))
            {
                return false;
            }

            return true;
        }

        private async Task ReportTestFinishedAsync(AivStep currentStep, ProgressCallbackAsync progressCallbackAsync)
        {
            currentStep.ProgressPercent = 100;
            currentStep.StateType = StateType.Passed;
            await progressCallbackAsync(currentStep);
        }

        /// <summary>
        /// Adds the part's Test to partTestList and returns true unless the criteria fail and at
        /// least one subject has a non-empty Error; a criteria failure without subject errors still
        /// counts as Passed.
        /// </summary>
        private bool EvaluateTest(Test test, AivStep currentStep, List<Test> partTestList)
        {
            var notPassedStreamers = new List<Streamer>();

            if (!testEvaluationService.EvaluateTestResults(test, testCriteria))
            {
                foreach (var stream in test.Subjects)
                {
                    if (stream.Error is {Length: > 0})
                    {
                        // Maps the failing subject back to its streamer by Id in the current list.
                        notPassedStreamers.Add(streamers.Find(s => s.Id == stream.Id));
                    }
                }

                if (notPassedStreamers.Any())
                {
                    currentStep.StateType = StateType.NotPassed;
                    partTestList.Add(reportFormatService.SetStressTestResult(test, Stress, TestResult.NotPassed));
                    return false;
                }
            }

            partTestList.Add(reportFormatService.SetStressTestResult(test, Stress, TestResult.Passed));

            return true;
        }

        /// <summary>
        /// Returns a list of the same length and order, rebuilding only the streams whose URL
        /// contains compression= after its first character; all others are kept as the same
        /// instances.
        /// </summary>
        private static List<Streamer> ManipulateStreams(IReadOnlyList<Streamer> streamersToManipulate)
        {
            var manipulatedStreams = new List<Streamer>();

            foreach (var streamer in streamersToManipulate)
            {
                var compressionUrlString = "compression=";
                var start = streamer.Url.ToString()
                    .IndexOf(compressionUrlString, StringComparison.Ordinal);
                // -1 means there is no compression parameter; a match at index 0 is treated the
                // same way.
                if (start < 1)
                {
                    manipulatedStreams.Add(streamer);
                    continue;
                }

                var newStreamUrl = CreateNewStreamingUrl(streamer.Url, compressionUrlString, start);
                var newStreamer = new Streamer(streamer.Id, newStreamUrl, streamer.Username,
                    streamer.Password, streamer.TargetStorerId, streamer.PreBuffer);
                manipulatedStreams.Add(newStreamer);
            }

            return manipulatedStreams;
        }

        /// <summary>
        /// Raises the integer after compression= by one and keeps everything from the first
        /// following &amp; onward, so ?compression=30&amp;fps=25 becomes
        /// ?compression=31&amp;fps=25.
        /// </summary>
        private static Uri CreateNewStreamingUrl(Uri url, string compressionUrlString, int start)
        {
            var firstPart = url.ToString()
                .Substring(0, start + compressionUrlString.Length);
            var compressionRestOfUrl = url.ToString()
                .Substring(start + compressionUrlString.Length);
            var arr = compressionRestOfUrl.Split(new[] {'&'}, 2);
            // arr[0] is the text before the first &, or the whole rest when there is none; an
            // empty or non-numeric value parses as 0 and becomes 1.
            _ = int.TryParse(arr[0], out var compression);
            ++compression;
            var newUrlStringBuilder = new StringBuilder(firstPart);
            _ = newUrlStringBuilder.Append(compression);
            if (arr.Length > 1)
            {
                _ = newUrlStringBuilder.Append('&');
                _ = newUrlStringBuilder.Append(arr[1]);
            }

            return new Uri(newUrlStringBuilder.ToString());
        }
    }
}
