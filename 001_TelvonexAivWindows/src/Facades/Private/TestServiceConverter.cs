/*
 * Turns the test configuration list into test service objects, one per entry and in the same
 * order, choosing the service class by each entry's TestType. All services receive the same
 * recording engine, settings, report and evaluation services and the very same streamer and storer
 * lists. Changes one service makes to those lists in place are therefore seen by the services that
 * run after it.
 */
using System.Collections.Generic;
using Telvonex.Aiv.RecordingEngineAmp;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Core.Contracts;
using IxtaLin;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    using System;
    using Telvonex.Aiv.RecordingEngineAmp.Storage;

    internal static class TestServiceConverter
    {
        internal static List<ITestService> ConvertToTestServices(AivConfig config, IRecordingEngine recordingEngine,
            ITestEvaluationService testEvaluationService, RecordingEngineSettings recordingEngineSettings,
            IAivReportFormatService reportFormatService, IAivBranenorService branenorService, IAivBackupService backupService,
            List<Streamer> streamers, List<Storer> storers, ITimeService timeService)
        {
            var testServices = new List<ITestService>();
            // Converted once from the device settings and shared by every Night test service built
            // below.
            var branenorDevices = branenorService.ConvertToBranenorDevices(config.TestData.DeviceSettings);
            foreach (var testConfiguration in config.TestData.TestConfiguration)
            {
                // Each service gets its entry's TimeSec as its TimeSpan duration.
                var action = TimeSpan.FromSeconds(testConfiguration.TimeSec);
                switch (testConfiguration.Type)
                {
                    case TestType.Normal:
                        testServices.Add(new NormalTestService(recordingEngine, testEvaluationService,
                            recordingEngineSettings, reportFormatService, config.TestData.DeviceSettings, branenorService,
                            streamers, storers, action, testConfiguration.TestCriteria));
                        break;
                    case TestType.Night:
                        testServices.Add(new LowLightTestService(backupService,
                            recordingEngine, testEvaluationService, recordingEngineSettings, reportFormatService,
                            branenorService, branenorDevices, streamers, storers, action, testConfiguration.TestCriteria));
                        break;
                    case TestType.Stress:
                        testServices.Add(new StressTestService(recordingEngine, testEvaluationService,
                            recordingEngineSettings, reportFormatService, streamers, storers, action,
                            testConfiguration.TestCriteria, timeService));
                        break;
                    default:
                        // Any other TestType value, such as an out-of-range cast, throws the
                        // exception Asserter.FailException returns, so no partial list comes back.
                        throw Asserter.FailException($"Unexpected enum value: {testConfiguration.Type}");
                }
            }

            return testServices;
        }
    }
}
