/*
 * Runs an AIV test session from a configuration and tracks its progress. StartTestAsync stops the
 * recording engine if it is running, builds a step list (a Passed Deploy step, then one Pending
 * step per configured test) and converts the settings into streamers, storers and test services.
 * It then starts RunTestConfigAsync without awaiting it. Each test service reports through
 * ProgressCallbackAsync, which updates the shared currentStatus and step list and raises
 * StatusChanged; a Failed step calls AbortTestAsync. The report methods read aivConfig and
 * testList, so they rely on StartTestAsync having run first.
 */
namespace Telvonex.Aiv.Windows.Facades.Private
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.Aiv.RecordingEngineAmp;
	using Telvonex.Aiv.RecordingEngineAmp.Storage;
	using Telvonex.Aiv.RecordingEngineAmp.Streaming;
	using Telvonex.Aiv.Windows;
	using Telvonex.Aiv.Windows.Logic;
	using Telvonex.Aiv.Windows.ReportGenerator;
	using Telvonex.Aiv.Windows.PdfGenerator;
	using ISystemInformation = Telvonex.Aiv.Windows.PdfGenerator.PageObjects.ISystemInformation;
	using Telvonex.Core.Contracts;
	using Telvonex.Core.DependencyInjection;
	using Telvonex.Core.Logging;
	using Telvonex.Core.Threading;
	using Telvonex.Core.Threading.CrashOnFaulted;

	[SingleInstance]
	internal class AivService : IAivService
	{
		private const int PreBufferSize = 10;
		private readonly IAivBranenorService branenorService;
		private readonly IAivBackupService backupService;
		private readonly IRecordingEngine recordingEngine;
		private readonly IAivReportFormatService reportFormatService;
		private readonly IAivUrlBuilder urlBuilder;
		private readonly IAivRecordingEngineSetup recordingEngineSetup;
		private readonly ITestEvaluationService testEvaluationService;
		private readonly ITimeService timeService;
		private readonly ISystemInformation systemInformation;
		private IAivHtmlRenderer aivHtmlRenderer;
		/// <summary>
		/// Replaced by ClearStepHistory on every start, so the injected instance is only what
		/// GetStatusAsync returns before the first run.
		/// </summary>
		private AivTestStatus currentStatus;
		private List<AivStep> deploySteps;
		private List<AivStep> testSteps;
		private List<Streamer> streamerList;
		private List<Storer> storerList;
		private AivConfig aivConfig;
		private List<Test> testList;
		/// <summary>
		/// One list shared by every test service's RunAsync call and filled by
		/// ProgressCallbackAsync, so streams that did not pass in one test are visible to the tests
		/// after it.
		/// </summary>
		private List<Streamer> notPassedStreams;

		public AivService(
			IAivBranenorService branenorService,
			IAivRecordingEngineSetup recordingEngineSetup,
			IAivReportFormatService reportFormatService,
			IAivUrlBuilder urlBuilder,
			IAivBackupService backupService,
			ITestEvaluationService testEvaluationService,
			AivTestStatus aivTestStatus,
			IRecordingEngine recordingEngine,
			ITimeService timeService,
			ISystemService systemService)
		{
			this.currentStatus = aivTestStatus;
			this.backupService = backupService;
			this.branenorService = branenorService;
			this.reportFormatService = reportFormatService;
			this.testEvaluationService = testEvaluationService;
			this.urlBuilder = urlBuilder;
			this.recordingEngineSetup = recordingEngineSetup;
			this.recordingEngine = recordingEngine;
			this.timeService = timeService;
			this.systemInformation = systemService.GetSystemInformation();
		}

		public event EventHandler<AivTestStatus> StatusChanged;

		public async Task<bool> StartTestAsync(AivConfig aivConfiguration, CancellationToken ct)
		{
			this.testEvaluationService.Reset();
			Parameter.RequiresNotNull(aivConfiguration);
			this.notPassedStreams = new List<Streamer>();
			this.aivConfig = aivConfiguration;

			this.testList = new List<Test>();

			// The engine is stopped before any step or test service is built, so a new run does
			// not begin while an earlier recording is still active.
			await this.EnsureRecordingEngineStoppedAsync();
			this.ClearStepHistory();
			this.CreateStepList();
			this.currentStatus.Step = this.testSteps;
			this.storerList = Converter.ToStorerList(this.aivConfig.TestData.StorageSettings);
			this.streamerList = Converter.ToStreamerList(this.aivConfig.TestData.DeviceSettings, PreBufferSize, this.urlBuilder);
			var testServices = TestServiceConverter.ConvertToTestServices(
				this.aivConfig,
				this.recordingEngine,
				this.testEvaluationService,
				this.recordingEngineSetup.GetRecordEngineSettings(),
				this.reportFormatService,
				this.branenorService,
				this.backupService,
				this.streamerList,
				this.storerList,
				this.timeService);
			// Not awaited: StartTestAsync returns true as soon as the run is launched. Outcomes
			// arrive only through StatusChanged and GetStatusAsync, and a fault in the run goes to
			// CrashOnFaulted.
			this.RunTestConfigAsync(testServices, ct).CrashOnFaulted();

			Log.Info("Started AIV test successfully");

			return true;
		}

		public async Task<bool> AbortTestAsync()
		{
			if (await this.recordingEngine.IsRunningAsync())
			{
				await this.recordingEngine.StopAsync();
			}

			if (this.testSteps != null)
			{
				foreach (var step in this.testSteps)
				{
					// Steps that already finished keep their state. The Deploy step is created as
					// Passed, so it is never marked Canceled.
					if (step == null || step.StateType == StateType.Passed || step.StateType == StateType.NotPassed || step.StateType == StateType.Failed)
					{
						continue;
					}

					step.StateType = StateType.Canceled;

					// Results are matched by step name against Test.Type. If the step has no
					// result yet, a Canceled placeholder is added so the report still lists it.
					var test = this.testList.Find(x => x.Type != null && x.Type.Equals(step.Name, StringComparison.InvariantCulture));

					if (test == null)
					{
						this.testList.Add(new Test
						{
							Type = step.Name,
							Result = TestResult.Canceled
						});
					}
					else
					{
						test.Result = TestResult.Canceled;
					}
				}
			}

			// ProgressCallbackAsync sets Failed before calling this method, so this check stops
			// that state from being overwritten with Canceled.
			if (this.currentStatus.State != StateType.Failed)
			{
				this.currentStatus.State = StateType.Canceled;
			}

			this.StatusChanged?.Invoke(this, this.currentStatus);
			Log.Info("AIV tests aborted successfully");

			return true;
		}

		public Task<AivTestStatus> GetStatusAsync()
		{
			// Returns the same instance that the running test keeps changing, not a snapshot.
			return Task.FromResult(this.currentStatus);
		}

		public Task<bool> RestoreExposureAfterCrashAsync(IReadOnlyList<AivDeviceSettings> settings)
		{
			return this.backupService.RestoreExposureBackupAsync(settings);
		}

		public Task<string> GetReportAsync()
		{
			// All results are wrapped in one "Collection" test. StartTime is the time of this
			// call, and Duration is the sum of configured TimeSec, for example tests of 30 and 60
			// seconds give 90.
			var report = new Report()
			{
				SystemConfiguration = this.reportFormatService.CreateSystemConfig(this.aivConfig),
				Test = new Test[] { new Test() {
					Id = string.Empty,
					Type = "Collection",
					StartTime = this.timeService.GetNow(),
					Duration = this.aivConfig.TestData.TestConfiguration.Sum(test => test.TimeSec),
					Result = TestResult.Unknown,
					Tests = this.testList.ToArray()
				}}
			};

			return Task.FromResult(this.reportFormatService.SerializeToXml(report));
		}

		public async Task<MemoryStream> GetReportAsHtmlAsync(string reportAssetsParentPath)
		{
			var report = new Report()
			{
				SystemConfiguration = this.reportFormatService.CreateSystemConfig(this.aivConfig),
				Test = new Test[] { new Test() {
					Id = string.Empty,
					Type = "Collection",
					StartTime = this.timeService.GetNow(),
					Duration = this.aivConfig.TestData.TestConfiguration.Sum(test => test.TimeSec),
					Result = TestResult.Unknown,
					Tests = this.testList.ToArray()
				}}
			};

			Log.Debug("Generating PDF report for Aiv.");

			// The renderer is created on first use and reused for later reports.
			if (this.aivHtmlRenderer == null)
			{
				this.aivHtmlRenderer = new AivHtmlRenderer();
			}

			return await this.aivHtmlRenderer.TransformXMLToHtmlAsync(report, new ReportResourceManager(reportAssetsParentPath), this.systemInformation);
		}

		private async Task EnsureRecordingEngineStoppedAsync()
		{
			if (await this.recordingEngine.IsRunningAsync())
			{
				await this.recordingEngine.StopAsync();
			}
		}

		private void ClearStepHistory()
		{
			this.currentStatus = new AivTestStatus();

			// Deploy has no real work, so it is recorded as already Passed at 100 percent.
			this.deploySteps = new List<AivStep>()
			{
				new AivStep(StepType.Deploy.ToString(), StepType.Deploy, StateType.Passed, 100)
			};
		}

		private void CreateStepList()
		{
			this.testSteps = new List<AivStep>();
			// Deploy occupies index 0, so test steps start at index 1; ProgressCallbackAsync
			// depends on this offset.
			this.testSteps.AddRange(this.deploySteps);

			foreach (var testSetting in this.aivConfig.TestData.TestConfiguration)
			{
				this.testSteps.Add(new AivStep(testSetting.Name, StepType.Test, StateType.Pending, 0));

				// A null TestCriteria is replaced with an empty list, which changes the caller's
				// configuration object in place.
				if (testSetting.TestCriteria == null)
				{
					Log.Info($"No test criteria found for {testSetting.Type}-test, generating default ones");
					testSetting.TestCriteria = new List<AivTestCriterion>();
				}
			}
		}

		private async Task RunTestConfigAsync(List<ITestService> testServices, CancellationToken ct)
		{
			this.currentStatus.ProgressPercent = 0;
			this.currentStatus.State = StateType.Deploying;
			this.StatusChanged?.Invoke(this, this.currentStatus);

			foreach (var testService in testServices)
			{
				// Failed is set by ProgressCallbackAsync when a step reports Failed, Canceled by
				// AbortTestAsync; either skips the remaining test services.
				if (this.currentStatus.State == StateType.Failed || this.currentStatus.State == StateType.Canceled)
				{
					return;
				}

				// Each service runs inside its own logging context, and results are added to
				// testList in service order.
				Test test = await Log.Context(async () =>
				{
					Log.Info("Starting test");
					var result = await testService.RunAsync(this.ProgressCallbackAsync, this.notPassedStreams, ct);
					Log.Info("Completed test");
					return result;
				});
				this.testList.Add(test);
			}

			// After a failure or abort, the final state set there stays unchanged and no Passed or
			// NotPassed result is reported.
			if (this.currentStatus.State == StateType.Failed || this.currentStatus.State == StateType.Canceled)
			{
				return;
			}

			// A single step that ended NotPassed makes the whole run NotPassed, even if every
			// other step passed.
			if (this.testSteps.Find(x => x.StateType == StateType.NotPassed) != null)
			{
				Log.Info("Finished running AIV tests, Tests not passed");
				this.currentStatus.ProgressPercent = 100;
				this.currentStatus.State = StateType.NotPassed;
			}
			else
			{
				this.currentStatus.ProgressPercent = 100;
				this.currentStatus.State = StateType.Passed;
				Log.Info("Finished running AIV tests, Tests passed");
			}
			this.StatusChanged?.Invoke(this, this.currentStatus);
			Log.Info("Aiv finished running tests");
		}

		private async Task ProgressCallbackAsync(AivStep aivStep, List<Streamer> errorStreams = null)
		{
			// Steps are found by name, so the first step with a matching name is the one updated.
			var currentStep = this.testSteps.Find(x => x.Name == aivStep.Name);
			var amountOfEntries = this.testSteps.Count - 1; // we skip deploy progress
			var currentStepIndex = this.testSteps.IndexOf(currentStep) - 1;  // we skip deploy progress

			// Overall progress counts only test steps, and each finished step counts as a whole
			// 100. For example, Deploy plus three tests gives amountOfEntries 3; the second test
			// (index 2, so currentStepIndex 1) at 50 percent gives (100 + 50) / 3 = 50, using
			// integer division.
			this.currentStatus.ProgressPercent = ((currentStepIndex * 100) + aivStep.ProgressPercent) / amountOfEntries;
			currentStep.ProgressPercent = aivStep.ProgressPercent;
			currentStep.StateType = aivStep.StateType;

			switch (aivStep.StateType)
			{
			case StateType.Running:
				// An aborted run stays Canceled while its current test service winds down.
				if (this.currentStatus.State != StateType.Canceled)
				{
					this.currentStatus.State = StateType.Running;
				}

				break;
			case StateType.NotPassed:
				if (errorStreams != null)
				{
					foreach (var streamer in errorStreams)
					{
						// Error streams are deduplicated by Id, so a stream reported by several
						// steps appears only once.
						if (!this.notPassedStreams.Any(s => s.Id == streamer.Id))
						{
							this.notPassedStreams.Add(streamer);
						}
					}
				}

				break;
			case StateType.Failed:
				// Setting Failed first lets AbortTestAsync keep it, and RunTestConfigAsync stops
				// before starting the next service.
				this.currentStatus.State = StateType.Failed;
				await this.AbortTestAsync();
				break;
			}

			// On Failed, this is the second StatusChanged event, because AbortTestAsync has
			// already raised one.
			this.StatusChanged?.Invoke(this, this.currentStatus);
		}
	}
}
