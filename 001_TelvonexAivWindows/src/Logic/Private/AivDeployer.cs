#region

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using IxtaLin;
using Telvonex.AIV.ManagerClient;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using IxtaLin.Param;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

#endregion

namespace Telvonex.Aiv.Windows.Logic.Private
{
	[SingleInstance]
	internal class AivDeployer : IAivDeployer
	{
		private const int PollInterval = 5000;

		private const int ManagerTimeout = 3500; //ms
		private const string NodeServerBin = "nodeserver.exe";
		private const string ConfigPath = "nodeserver.config";
		private const string RecordingEngineBin = "Telvonex.AivRecordingService.exe";
		private const string ProcessGuardBin = "Telvonex.Aiv.ProcessGuard.exe";
		private const string ApplicationName = "dawn";
		private const string AcapString = "ACAP";
		private const string UninstallString = "uninstallation";
		private const string InstallString = "installation";
		private const string NullParamMsg = "Parameter must not be null";

		private const int MaxConcurrencyLevel = 40;
		private readonly TaskThrottler taskThrottler;


		private readonly IAcapDeviceInstallService acapDeviceInstallService; // for signing ACAPs

		private readonly IHttpThrottler httpThrottler;
		private readonly IParamClient paramClient;

		private readonly SecureString domainKey;

		//We must generate a nodeId to communicate with the other nodeservers in the network
		private string nodeId;

		// This is used for indicating that operation was canceled
		private CancellationTokenSource cts;

		// These handles keep track of the processes that we have launched, so we can tear them down when we're done.
		private Process nodeServer; // terminate after test
		private Process recordingEngine; // terminate after test
		private Process processGuard; // terminate after test
		private List<AivDeviceSettings> cachedDeviceSettings;

		private bool isInstalling;
		private bool systemActive;

		public AivDeployer(IAcapDeviceInstallService acapDeviceInstallService, IHttpThrottler httpThrottler,
			IParamClient paramClient)
		{
			Parameter.RequiresNotNull(acapDeviceInstallService);
			Parameter.RequiresNotNull(httpThrottler);
			taskThrottler = new TaskThrottler(MaxConcurrencyLevel);
			this.acapDeviceInstallService = acapDeviceInstallService;
			this.httpThrottler = httpThrottler;
			this.paramClient = paramClient;
			OurManagerClient = null;
			cachedDeviceSettings = null;
			isInstalling = false;
			systemActive = false;

			if (!TryGenerateNodeId(out nodeId))
			{
				Log.Warn("Failed to generate nodeId.");
			}

			// The key is 32 random bytes rendered by BitConverter as dash-separated hex pairs,
			// e.g. 3 bytes become "1A-2B-3C", so the 32-byte key is a 95-character string. The
			// same key goes into every generated ACAP and into the local nodeserver config, so all
			// nodes share it for the lifetime of this instance.
			domainKey = GetRandomBytesInHex(32);
			// Blocks construction until any stray recording engine or nodeserver processes with
			// these names are killed, so a later launch does not find one already running.
			Task.Run(async () =>
			{
				await ZombieSlaughterAsync(RecordingEngineBin); //Clean up any zombie processes
				await ZombieSlaughterAsync(NodeServerBin); //Clean up any zombie processes
			}).Wait();
		}

		~AivDeployer()
		{
			// The finalizer starts async cleanup so launched processes and the config file do
			// not outlive this object.
			Task.Run(async () =>
			{
				try
				{
					await CleanUpAsync(); //Try to clean up after ourselves
				}
				catch (Exception)
				{
				}
			});
		}

		public event EventHandler<AivTestStatus> StatusChanged;

		/// <summary>
		///     The Manager client object tells us how it is doing/what it is doing.
		///     Note that it's not necessarily running on the same node as this program, but if that is the case this object should
		///     use the node's loopback IP.
		/// </summary>
		public AivManagerClient OurManagerClient { get; private set; }

		public async Task<bool> DeployAsync(AivConfig config, CancellationToken ct)
		{
			if (config.TestData.DeviceSettings.Count < 1)
			{
				Log.Error("We must have at least one device in the system to deploy on");
				RaiseStatusEvent(StateType.Deploying, StepType.Deploy, 0, false);
				return false;
			}

			if (config.TestData.DeviceSettings.Any(device => string.IsNullOrEmpty(device.NodeId)))
			{
				Log.Error("Device has not been assigned a NodeId");
				RaiseStatusEvent(StateType.Deploying, StepType.Deploy, 0, false);
				return false;
			}

			isInstalling = true;
			RaiseStatusEvent(StateType.Deploying, StepType.Deploy, 0);
			Log.Debug("{0} {1} progress: {2}%", AcapString, InstallString, 0);
			Log.Debug("Deploying DAWN");

			bool success;
			try
			{
				success = await DeployDawnAsync(config, ct);
			}
			catch (Exception ex)
			{
				Log.Error(ex.Message);
				success = false;
			}

			if (success)
			{
				Log.Debug("Deploying AIV");
				// The fixed first device is named here for logging, but DeployAivAsync picks its
				// leader at random from all devices.
				var testLeaderId = config.TestData.DeviceSettings[0].NodeId;
				Log.Debug("Using AivManager at node {0} as test leader", testLeaderId);
				Log.Debug("(Node {0} syslog availbable at http://{1}/telvonex-cgi/admin/systemlog.cgi)", testLeaderId,
					config.TestData.DeviceSettings[0].IpAddress);

				try
				{
					// Passwords are masked on a clone so the logged XML never shows them, while
					// the real config keeps them for the deployment below.
					AivConfig logSafeCopy = config.Clone();
					if (logSafeCopy.TestData.DeviceSettings != null)
					{
						foreach (AivDeviceSettings aivDeviceSettings in logSafeCopy.TestData.DeviceSettings)
						{
							if (aivDeviceSettings.Credentials != null)
								aivDeviceSettings.Credentials.Password = "******";
						}
					}
					Log.Debug("AIV configuration:\n{0}", ConfigToXml(logSafeCopy));

					success = await DeployAivAsync(testLeaderId, config, ct);
				}
				catch (Exception ex)
				{
					Log.Error(ex.Message);
					success = false;
				}
			}

			if (success)
			{
				RaiseStatusEvent(StateType.Deploying, StepType.Deploy, 100);
			}
			else
			{
				RaiseStatusEvent(StateType.Unknown, StepType.Unknown, 100, false);
				await TearDownAsync();
			}

			return success;
		}

		/// <summary>
		///     Awaiting this function should give a comprehensive cleanup of what was done in Deploy
		/// </summary>
		/// <returns></returns>
		public async Task<bool> TearDownAsync()
		{
			Log.Debug("Tear down AIV");
			isInstalling = false;
			// Cleared first so that the kills below raise Exited events that ProcessExitWatchdog
			// ignores.
			systemActive = false; // To prevent the exited event handlers from trying to kill the processes again

			// Teardown must be able to uninstall even when the token used for deployment was
			// canceled, so it runs on a fresh, uncanceled source.
			cts = new CancellationTokenSource(); // A new cts is needed since the old one may have been canceled

			RaiseStatusEvent(StateType.Cleaning, StepType.CleanUp, 0);

			bool aivResult = await TeardownAivAsync();
			if (!aivResult)
			{
				Log.Error("There was errors in the AIV teardown");
			}

			bool dawnResult;
			try
			{
				dawnResult = await TearDownDawnAsync(cts.Token);
			}
			catch (Exception ex)
			{
				Log.Error(ex.Message);
				dawnResult = false;
			}

			if (!dawnResult)
			{
				Log.Error("There was errors in the DAWN teardown");
			}

			await CleanUpAsync();

			var success = aivResult && dawnResult;
			RaiseStatusEvent(StateType.Cleaning, StepType.CleanUp, 100, success);
			return success;
		}

		private void ProcessExitWatchdog(object sender, EventArgs e)
		{
			// The flag is cleared before teardown starts, so the Exited events raised by the kills
			// inside teardown do not start a second teardown.
			if (systemActive)
			{
				systemActive = false;
				var p = (Process) sender;
				Log.Error("{0} exited unexpectedly, will cancel ongoing activities and start teardown", p.StartInfo.FileName);
				RaiseStatusEvent(StateType.Unknown, StepType.Unknown, 100, false);
				Task.Run(async () =>
				{
					await TearDownAsync();
				}).Wait();
			}
		}


		public static SecureString GetRandomBytesInHex(uint bytes)
		{
			var buffer = new byte[bytes];

			var rng = new RNGCryptoServiceProvider();
			rng.GetBytes(buffer);

			string s = BitConverter.ToString(buffer);

			var secureString = new SecureString();
			foreach (char c in s)
			{
				secureString.AppendChar(c);
			}

			Array.Clear(buffer, 0, buffer.Length);

			secureString.MakeReadOnly();

			return secureString;
		}

		private static async Task ZombieSlaughterAsync(string processName)
		{
			await Task.Run(() =>
			{
				// Just killing is not really optimal. 
				foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName)))
					process.Kill();
			});
		}

		private async Task KillRecordingEngineAsync()
		{
			systemActive = false; // To prevent the exited event handlers from trying to kill the processes again
			await Task.Run(() =>
			{
				if (recordingEngine != null && !recordingEngine.HasExited)
				{
					recordingEngine.Kill();
				}
			});
		}

		private async Task KillNodeServerAsync()
		{
			systemActive = false; // To prevent the exited event handlers from trying to kill the processes again
			await Task.Run(() =>
			{
				if (nodeServer != null && !nodeServer.HasExited)
				{
					nodeServer.Kill();
				}
			});
		}

		/// <summary>
		///     Will try to kill any launched processes, if needed, as well as do other cleanup.
		/// </summary>
		/// <returns></returns>
		private async Task CleanUpAsync()
		{
			if (OurManagerClient != null)
			{
				OurManagerClient.Dispose();
				OurManagerClient = null;
			}

			// Killing through the handles clears systemActive, so the watchdog stays quiet. The
			// name-based kills then catch instances started elsewhere.
			await KillRecordingEngineAsync();
			await KillNodeServerAsync();
			await ZombieSlaughterAsync(RecordingEngineBin); //Clean up any zombie processes
			await ZombieSlaughterAsync(NodeServerBin); //Clean up any zombie processes

			if (processGuard != null && !processGuard.HasExited)
			{
				processGuard.Kill();
			}

			if (File.Exists(ConfigPath))
			{
				File.Delete(ConfigPath);
			}
		}

		private void AcapProgressCallback(int percentProgress)
		{
			Asserter.Requires(percentProgress >= 0 && percentProgress <= 100, "Not a percent value");
			Log.Debug("{0} {1} progress: {2}%", AcapString, isInstalling ? InstallString : UninstallString, percentProgress);
			// A report of 100 is only logged. The callers raise the final status themselves.
			if (percentProgress < 100)
			{
				if (isInstalling)
					RaiseStatusEvent(StateType.Deploying, StepType.Deploy, percentProgress);
				else
					RaiseStatusEvent(StateType.Cleaning, StepType.CleanUp, percentProgress);
			}
		}

		/// <summary>
		///     Install/run DAWN ACAPs on all of the test devices.
		/// </summary>
		/// <param name="config">Test configuration.</param>
		/// <param name="ct">Used for cancel this job.</param>
		/// <returns>True if all devices could be deployed on, false otherwise.</returns>
		private async Task<bool> DeployDawnAsync(AivConfig config, CancellationToken ct)
		{
			// It should not be required but in case a recent GenerateNodeId failed...
			if (nodeId == null && !TryGenerateNodeId(out nodeId))
			{
				Log.Error("Failed to generate nodeId. Deployment aborted");
				return false;
			}

			// So that we can populate a node map
			IDictionary<string, string> deviceMap = CreateDeviceMap(nodeId, config.TestData.InterfaceName,
				config.TestData.DeviceSettings);

			var acapProgress = new Telvonex.Core.Threading.Progress<int>(AcapProgressCallback);

			Task<IDictionary<string, AcapResultCode>> installTask = InstallDawnAcapsAsync(
				config.TestData.DeviceSettings, deviceMap, ct, acapProgress);

			// Kept so that a later teardown uninstalls from the same devices even after the config
			// is gone. It is set before the install finishes, so a partial install is also cleaned
			// up.
			cachedDeviceSettings = config.TestData.DeviceSettings;// Save for uninstall
			IDictionary<string, AcapResultCode> result = await installTask;
			bool success;
			// Any code other than NoError or Canceled counts as failure before cancellation is
			// even looked at, so one device error outranks cancellations on the others.
			if (result.Any(r => r.Value != AcapResultCode.NoError && r.Value != AcapResultCode.Canceled))
			{
				success = false;
				Log.Error("ACAP installation not successful on all devices");
			}
			else if (result.Any(r => r.Value == AcapResultCode.Canceled))
			{
				success = false;
				Log.Info("ACAP installation canceled");
			}
			else
				success = true;

			if (success && !ct.IsCancellationRequested)
			{
				// Only launch a nodeserver if we have none running
				if (nodeServer == null || nodeServer.HasExited)
				{
					await WriteOwnNodeserverConfigAsync(deviceMap, config.TestData.InterfaceName);
					nodeServer = new Process {EnableRaisingEvents = true};
					nodeServer.Exited += ProcessExitWatchdog;
					nodeServer.StartInfo = new ProcessStartInfo
					{
						UseShellExecute = false,
						WindowStyle = ProcessWindowStyle.Minimized,
						RedirectStandardOutput = true,
						RedirectStandardError = true,
						FileName = NodeServerBin
					};
					nodeServer.OutputDataReceived += OnNodeServerOutputDataReceived;
					nodeServer.ErrorDataReceived += OnNodeServerErrorDataReceived;
					try
					{
						nodeServer.Start();
						nodeServer.BeginErrorReadLine();
						nodeServer.BeginOutputReadLine();
						// Setting this only after a successful start arms ProcessExitWatchdog.
						// From here on, an unexpected exit of any watched process triggers a full
						// teardown.
						systemActive = true;
					}
					catch (Exception e)
					{
						Log.Error("Failed to launch nodeserver: {0}", e.Message);
						success = false;
					}
				}
				else
				{
					Log.Error("There already is a nodeserver, no further action");
					success = false;
				}
			}
			else
			{
				await TearDownDawnAsync(ct);
			}

			if (!success)
			{
				RaiseStatusEvent(StateType.Deploying, StepType.Deploy, 0, false);
			}
			return success;
		}

		/// <summary>
		///     Prepare the system to begin testing.
		/// </summary>
		/// <param name="config">Test configuration.</param>
		/// Launch AIV in all devices.
		/// <param name="ct">cancellation token</param>
		/// <returns>True if test system initialization is successful, false otherwise.</returns>
		private async Task<bool> DeployAivAsync(string managerNodeId, AivConfig config, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace(managerNodeId);
			Parameter.RequiresNotNull(config);
			// Let's start the recording engine already now to not delay the time between the 
			// the recording engine start and the test start (deployment vs. running the test require different job descriptions)
			bool success = StartRecordingEngine();

			if (success)
			{
				InitializeProcessGuard();

				// Let's now loop through the devices using the supplied AIV configuration

				/*
					 * A random test device will then be in charge of the test.
					 * It will be the one that decides the test outcome and 
					 * inform us what its informed about that, once our status update requests reveal it.
					 *
					 * The devices are tried one at a time until a manager client could be deployed.
					 */
				var rand = new Random();
				var shuffledDevices = new List<AivDeviceSettings>();
				shuffledDevices.AddRange(config.TestData.DeviceSettings);
				// Shuffle!
				for (int i = 0; i < shuffledDevices.Count; i++)
				{
					int pos = rand.Next(shuffledDevices.Count - i);
					AivDeviceSettings swap = shuffledDevices[pos];
					shuffledDevices.Remove(swap);
					shuffledDevices.Add(swap);
					Log.Info("Using {0} as AivManager. IP: {1}", swap.NodeId, swap.IpAddress);

					// The full config, passwords included, is serialized here. Only the copy
					// logged in DeployAsync is masked.
					success = await DeployAivManagerClientAsync(swap.NodeId, ConfigToXml(config), ct);
					if (success)
						break;

					// Nope, try again with a different client
					OurManagerClient?.Dispose();
					OurManagerClient = null;
				}
			}
			if (!success)
			{
				await KillRecordingEngineAsync();

			}
			return success;
		}

		private bool StartRecordingEngine()
		{
			// Lets start a recording engine if not yet attempted
			if (recordingEngine == null || recordingEngine.HasExited)
			{
				recordingEngine = new Process {EnableRaisingEvents = true};
				recordingEngine.Exited += ProcessExitWatchdog;
				recordingEngine.StartInfo = new ProcessStartInfo
				{
					UseShellExecute = false,
					WindowStyle = ProcessWindowStyle.Minimized,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					FileName = RecordingEngineBin
				};
				recordingEngine.OutputDataReceived += OnRecordingEngineOutputDataReceived;
				recordingEngine.ErrorDataReceived += OnRecordingEngineErrorDataReceived;
				try
				{
					recordingEngine.Start();
					recordingEngine.BeginErrorReadLine();
					recordingEngine.BeginOutputReadLine();
					systemActive = true;
					return true;
				}
				catch (Exception e)
				{
					Log.Error("Failed to launch recording engine: {0}", e.Message);
				}
			}
			return false;
		}

		private void InitializeProcessGuard()
		{
			var sb = new StringBuilder();
			// The guard receives three process ids: this process, the nodeserver and the recording
			// engine. It requires both child processes to have been started already, or the Id
			// access throws.
			sb.AppendFormat("{0} {1} {2}", Process.GetCurrentProcess().Id, nodeServer.Id, recordingEngine.Id);

			var psi = new ProcessStartInfo
			{
				FileName = ProcessGuardBin,
				Arguments = sb.ToString(),
				WindowStyle = ProcessWindowStyle.Minimized,
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true
			};
			processGuard = new Process
			{
				StartInfo = psi,
			};
			processGuard.OutputDataReceived += OnProcessGuardOutputDataReceived;
			processGuard.ErrorDataReceived += OnProcessGuardErrorDataReceived;
			try
			{
				processGuard.Start();
				processGuard.BeginOutputReadLine();
				processGuard.BeginErrorReadLine();
			}
			catch (Exception e)
			{
				Log.Error("Failed to launch process guard: {0}", e.Message);
			}
		}

		private async Task<bool> DeployAivManagerClientAsync(string managerNodeId, string xmlConfig, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace(managerNodeId);
			Parameter.RequiresNotNullOrWhiteSpace(xmlConfig);
			try
			{
				OurManagerClient = new AivManagerClient(2000);
			}
			catch (Exception e)
			{
				Log.Error("Failed to create new OurManagerClient: {0}", e.Message);
				return false;
			}

			if (!OurManagerClient.SetServerNodeId(managerNodeId))
			{
				Log.Error("Failed to set node ID for AivManagerClient");
				return false;
			}

			if (!OurManagerClient.Connect())
			{
				Log.Error("AivManagerClient failed to connect");
				return false;
			}

			// First the manager is polled until it answers with any status whose state is Unknown,
			// meaning it is reachable. Only after that is it initialized, and then it is polled
			// again until the state is Ready.
			bool ok = await WaitForAivManagerStateAsync(ct, StateType.Unknown);

			if (!ok)
			{
				Log.Error("Could not contact AivManager within the timeout limit");
				return false;
			}

			// Then we use this for initialization
			if (!OurManagerClient.InitTests(xmlConfig, 30000))
			{
				Log.Error("AivManagerClient initialization failure");
				return false;
			}

			ok = await WaitForAivManagerStateAsync(ct, StateType.Ready);

			if (!ok)
				Log.Error("Failed!");
			else
				Log.Debug("Done!");

			return ok;
		}

		private async Task<bool> TeardownAivAsync()
		{
			//Let's close our connection to the AivManager first so we can be certain not to leave it in a bad state.
			if (OurManagerClient != null)
			{
				OurManagerClient.Dispose();
				OurManagerClient = null;
			}
			// Then let's kill the recordingEngine
			await KillRecordingEngineAsync();
			return true;
		}

		private async Task<bool> TearDownDawnAsync(CancellationToken ct)
		{
			bool success = false;

			// And nodeserver
			await KillNodeServerAsync();

			// Now let's remove the dawn application
			if (File.Exists(ConfigPath))
			{
				File.Delete(ConfigPath);
			}

			var acapProgress = new Telvonex.Core.Threading.Progress<int>(AcapProgressCallback);
			IDictionary<string, AcapResultCode> result = await UninstallDawnAcapsAsync(cachedDeviceSettings, ct, acapProgress);
			// During teardown, a device error still yields success, because removing an
			// application that is not installed reports an error. Only a canceled uninstall
			// returns false.
			if (result.Any(r => r.Value != AcapResultCode.NoError && r.Value != AcapResultCode.Canceled)) //Uninstall is OK even if it is targeting non-existing installation
			{
				Log.Info("ACAP uninstallation not successful on all devices");
				success = true; //Uninstallation error is not a real faiure for any potential user (might be in a bad state)
			}
			else if (result.Any(r => r.Value == AcapResultCode.Canceled))
			{
				Log.Info("ACAP uninstallation canceled");
			}
			else
				success = true;

			return success;
		}

		private async Task<IDictionary<string, AcapResultCode>> InstallDawnAcapsAsync(
			IList<AivDeviceSettings> deviceSettings, IDictionary<string, string> deviceMap, CancellationToken ct, Telvonex.Core.Threading.IProgress<int> progress = null)
		{
			Parameter.RequiresNotNull(deviceSettings);
			Parameter.RequiresNotNull(deviceMap);
			Log.Info("Start installing {0} on {1} devices", ApplicationName, deviceSettings.Count());

			int accumulatedProgress = 0;

			Telvonex.Core.Threading.Progress<int> localProgress = null;
			if (progress != null)
			{
				localProgress = new Telvonex.Core.Threading.Progress<int>(percentProgress =>
						{
							// Each device reports its own 0..100 percent, and the running sum is
							// divided by the device count. With 4 devices, one device reaching 100
							// reports 25 overall. The sum counts every report a device makes, so
							// the overall figure only means something if each device reports
							// increments rather than running totals.
							accumulatedProgress += percentProgress;
							progress.Report(accumulatedProgress / deviceSettings.Count());
						});
			}

			var installationList = new Dictionary<AivDeviceInfo, Task<AivAcapArchitecture>>();
			var results = new Dictionary<string, Task<AcapResultCode>>();

			// lets see which architecture that we should use...
			foreach (AivDeviceSettings deviceSetting in deviceSettings)
			{
				BranenorDevice branenorDevice = GetBranenorDevice(deviceSetting);
				Task<AivAcapArchitecture> get;
				if (deviceSetting.AcapArchitecture == AivAcapArchitecture.Unknown)
				{
					get =
						taskThrottler.Run(
							() => GetArchitectureAsync(branenorDevice, ct), TaskPriority.Normal);
					installationList.Add(new AivDeviceInfo(deviceSetting.NodeId, branenorDevice), get);
				}
				else
				{
					installationList.Add(new AivDeviceInfo(deviceSetting.NodeId, branenorDevice),
						TaskBuilder.FromResult(deviceSetting.AcapArchitecture));
				}
			}

			if (!installationList.Any())
			{
				return new Dictionary<string, AcapResultCode>();
			}

			//This will throw different exceptions for canceled jobs due to timeout or due to remote cancelation.
			//We should perhaps handle the different exception better. See TaskState.
			await Task.WhenAll(installationList.Values);

			Log.Debug("We now have the architectures");
			foreach (KeyValuePair<AivDeviceInfo, Task<AivAcapArchitecture>> info in installationList)
			{
				AivAcapArchitecture architecture = info.Value.Result;
				BranenorDevice branenorDevice = info.Key.MyBranenorDevice;
				Task<AcapResultCode> installationTask;
				if (architecture != AivAcapArchitecture.Unknown)
				{

					var acapStream = new MemoryStream();
					// The generator is disposed before the stream is read, so the archive in the
					// stream is complete when ToArray is called.
					using (var generator = new AivAcapGenerator(ApplicationName, domainKey, acapStream))
					{
						//After the architecture has been determined, generate the ACAPs
						generator.AddNodeserverConfig(info.Key.MyNodeId, deviceMap);
						generator.AddResources(architecture);
					}

					// Here we won't peek whether or not the ACAP is already installed on the node, 
					// instead the ACAP installation service checks whether it is necessary to install an
					// ACAP of this version, and uninstalls or upgrades as appropriate.

					installationTask = taskThrottler.Run(
						() =>
							acapDeviceInstallService.InstallApplicationAsync(branenorDevice, acapStream.ToArray(),
								ApplicationName, ct, localProgress), TaskPriority.Normal);
				}
				else
				{
					// We just cannot install this ACAP!?
					Log.Error("Could not install ACAP on unsupported architecture at {0}", branenorDevice.Address);
					installationTask = TaskBuilder.FromResult(AcapResultCode.DeviceError);
				}
				results.Add(branenorDevice.Address, installationTask);
			}

			if (!results.Any())
			{
				return new Dictionary<string, AcapResultCode>();
			}

			//This will throw different exceptions for canceled jobs due to timeout or due to remote cancelation.
			//We should perhaps handle the different exception better. See TaskState.
			await Task.WhenAll(results.Values);
			return results.ToDictionary(result => result.Key,
				result => result.Value.IsCanceled ? AcapResultCode.Canceled : result.Value.Result);
		}

		private async Task<IDictionary<string, AcapResultCode>> UninstallDawnAcapsAsync(
			IList<AivDeviceSettings> deviceSettings, CancellationToken ct, Telvonex.Core.Threading.IProgress<int> progress = null)
		{
			Parameter.RequiresNotNull(deviceSettings);
			Parameter.RequiresNotNullOrWhiteSpace(ApplicationName);

			Log.Info("Start uninstalling {0} on {1} devices", ApplicationName, deviceSettings.Count());

			var results = new Dictionary<string, Task<AcapResultCode>>();

			int accumulatedProgress = 0;

			Telvonex.Core.Threading.Progress<int> localProgress = null;
			if (progress != null)
			{
				localProgress = new Telvonex.Core.Threading.Progress<int>(percentProgress =>
				{
					accumulatedProgress += percentProgress;
					// Same averaging as for install: the sum of per-device reports divided by the
					// device count, with integer division truncating, so 3 devices at 50 each give
					// 150 / 3 = 50.
					progress.Report(accumulatedProgress/deviceSettings.Count());
				});
			}

			foreach (AivDeviceSettings deviceSetting in deviceSettings)
			{
				BranenorDevice branenorDevice = GetBranenorDevice(deviceSetting);
				Task<AcapResultCode> result = taskThrottler.Run(
					() => acapDeviceInstallService.UninstallApplicationAsync(branenorDevice, ApplicationName, ct, localProgress), TaskPriority.Normal);
				results.Add(deviceSetting.NodeId, result);
			}

			if (!results.Any())
			{
				return new Dictionary<string, AcapResultCode>();
			}

			//This will throw different exceptions for canceled jobs due to timeout or due to remote cancelation.
			//We should perhaps handle the different exception better. See TaskState.
			await Task.WhenAll(results.Values);

			return results.ToDictionary(result => result.Key,
				result => result.Value.IsCanceled ? AcapResultCode.Canceled : result.Value.Result);
		}

		// Creates a BRANENOR device with digest authentication from the device settings
		private static BranenorDevice GetBranenorDevice(AivDeviceSettings deviceSettings)
		{
			Parameter.RequiresNotNull(deviceSettings);
			Parameter.RequiresNotNullOrWhiteSpace(deviceSettings.IpAddress);
			Parameter.RequiresNotNull(deviceSettings.Credentials);
			Parameter.RequiresNotNullOrWhiteSpace(deviceSettings.Credentials.UserName);
			Parameter.RequiresNotNullOrWhiteSpace(deviceSettings.Credentials.Password);

			return new BranenorDevice(deviceSettings.IpAddress, deviceSettings.HttpPort,
				new NetworkCredential(
					deviceSettings.Credentials.UserName, deviceSettings.Credentials.Password),
				BranenorSecurityMode.Digest);
		}

		//Determine the correct ACAP architecture for a particular device
		private async Task<AivAcapArchitecture> GetArchitectureAsync(BranenorDevice device, CancellationToken ct)
		{
			var architecture = AivAcapArchitecture.Unknown;
			IList<string> parameterNames = new List<string> {"root.Properties.System.Architecture"};
			NameValueCollection parameters = await
				httpThrottler.ThrottleAsync(
					() => paramClient.GetParametersAsync(device, UserGroup.Admin, parameterNames, ct), TaskPriority.Normal);
			// A null parameter collection is treated as a failure of this device's task, which
			// makes the WhenAll in InstallDawnAcapsAsync throw.
			if (parameters == null) throw new ArgumentNullException();
			string[] arch = parameters.GetValues(0);
			if (arch != null)
			{
				string value = arch[0];
				Log.Debug("{0} has architecture {1}", device.Address, value);
				switch (value)
				{
					// Only these reported architectures are supported. Anything else stays
					// Unknown, and the install then records DeviceError for that device.
					case "mips":
						architecture = AivAcapArchitecture.mipsisa32r2el;
						break;
					case "armv6l":
					case "armv7l":
						architecture = AivAcapArchitecture.arm;
						break;
					case "armv7hf":
						architecture = AivAcapArchitecture.armhf;
						break;
					default:
						Log.Error("No support for architecture {0} found in device at {1}", value, device.Address);
						break;
				}
			}
			else
			{
				Log.Error("Failed to get Architecture value from {0}", device.Address);
			}
			return architecture;
		}

		// This class/dictionary will determine how to map dawn.names to ip addresses based on the array index in AivDeviceSettings
		private static IDictionary<string, string> CreateDeviceMap(string ownNodeId, string interfaceName,
			IList<AivDeviceSettings> devices)
		{
			Parameter.RequiresNotNull(devices);
			var map = new Dictionary<string, string>();

			// Use the first IPv4 address of the host, or of the given interface if one is specified
			string ownNodeIpv4Adress = string.IsNullOrEmpty(interfaceName)
				? Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(f => f.AddressFamily == AddressFamily.InterNetwork).ToString()
				: NetworkInterface.GetAllNetworkInterfaces().Where(adp => adp.Name == interfaceName && adp.OperationalStatus == OperationalStatus.Up)
					.First()
					.GetIPProperties()
					.UnicastAddresses .Where(ip => ip.Address.AddressFamily == AddressFamily.InterNetwork) .First().Address.ToString();
			// We need to prefix the nodeserver with an ip too
			map.Add(ownNodeId, FormatAddress(ownNodeIpv4Adress));
			foreach (AivDeviceSettings deviceSetting in devices)
				map.Add(deviceSetting.NodeId, FormatAddress(deviceSetting.IpAddress));
			return map;
		}

		// This formats either ips or hostnames in the correct way for dawn to understand which port to talk to.
		private static string FormatAddress(string ipAddress)
		{
			Parameter.RequiresNotNullOrWhiteSpace(ipAddress);
			return string.Format("tcp://{0}:1337", ipAddress);
		}

		private async Task WriteOwnNodeserverConfigAsync(IEnumerable<KeyValuePair<string, string>> deviceMap, string interfaceName)
		{
			if (File.Exists(ConfigPath))
			{
				File.Delete(ConfigPath);
			}

			using (var outputFile = new StreamWriter(ConfigPath))
			{

				IntPtr valuePtr = IntPtr.Zero;
				try
				{
					// The key exists as a plain string only for the time of this write. The
					// unmanaged copy is zeroed and freed in the finally block even if the write
					// fails.
					valuePtr = Marshal.SecureStringToGlobalAllocUnicode(domainKey);
					await outputFile.WriteAsync(string.Format("!domain_key {0}\n", Marshal.PtrToStringUni(valuePtr)));
				}
				finally
				{
					Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
				}

				// Write to disk as !nodeid
				await outputFile.WriteAsync(string.Format("!nodeid {0}\n", nodeId));
				if (!string.IsNullOrEmpty(interfaceName))
				{
					string specifier = "";
					// A name containing whitespace is wrapped in double quotes, so the line is
					// read as a single token.
					if (interfaceName.Any(char.IsWhiteSpace))
						specifier = "\"";
					await outputFile.WriteAsync(string.Format("!interface {0}{1}{2}\n", specifier, interfaceName, specifier));
				}
				foreach (KeyValuePair<string, string> node in deviceMap)
				{
					await outputFile.WriteAsync(string.Format("{0} {1}\n", node.Key, node.Value));
				}
			}
		}

		private static void OnNodeServerOutputDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Pipe these Std.out down to the log
			Log.Info(args.Data);
		}

		private static void OnNodeServerErrorDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Pipe these Std.err down to the log
			Log.Error(args.Data);
		}

		private static void OnRecordingEngineOutputDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Pipe these Std.out down to the log
			Log.Info(args.Data);
		}

		private static void OnRecordingEngineErrorDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Pipe these Std.err down to the log
			Log.Error(args.Data);
		}
		private static void OnProcessGuardOutputDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Pipe these Std.out down to the log
			Log.Info(args.Data);
		}

		private static void OnProcessGuardErrorDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Pipe these Std.err down to the log
			Log.Error(args.Data);
		}

		private static string GetMacAddress()
		{
			var mc = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration where IPEnabled=true");
			// Takes the MAC of the IP-enabled adapter with the lowest IPConnectionMetric.
			return (from o in mc.Get().Cast<ManagementObject>() orderby o["IPConnectionMetric"] select o["MACAddress"].ToString()).FirstOrDefault();
		}

		///<summary>Creates an object from an XML string</summary>        
		private static T XmlDeserializeFromString<T>(string data)
		{
			return (T)XmlDeserializeFromString(data, typeof(T));
		}

		private static object XmlDeserializeFromString(string data, Type type)
		{
			var ser = new XmlSerializer(type);
			object result;

			using (TextReader tr = new StringReader(data))
			{
				result = ser.Deserialize(tr);
			}

			return result;
		}

		private static string ConfigToXml(AivConfig config)
		{
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			ns.Add("tns", "http://www.telvonex.com/aiv");
			ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");

			var testInstruction = new XmlSerializer(typeof(AivConfig));

			using (var testInstrWriter = new StringWriter())
			{
				testInstruction.Serialize(testInstrWriter, config, ns);
				return testInstrWriter.ToString();
			}
		}

		private static bool CheckAivManagerState(AivManagerClient aivManagerClient, StateType stateType)
		{
			Parameter.RequiresNotNull(aivManagerClient);
			string ret = aivManagerClient.GetStatus(ManagerTimeout);
			if (string.IsNullOrEmpty(ret))
			{
				Log.Error("Status was empty string, ignoring. No contact with AivManager?");
				return false;

			}

			Log.Debug(ret);
			var status = XmlDeserializeFromString<AivStatus>(ret);
			return status.TestStatus.State == stateType;
		}

		private async Task<bool> WaitForAivManagerStateAsync(CancellationToken ct, StateType stateType)
		{
			// Each wait gives up about one minute after it starts. Polls run every 5 s, so roughly
			// 12 status checks fit in, each also bounded by the 3.5 s ManagerTimeout.
			DateTime endTime = DateTime.Now + TimeSpan.FromMinutes(1);
			bool result = false;
			while (!ct.IsCancellationRequested)
			{
				Log.Debug("Waiting for AIV Manager state {0} ...", stateType);
				try
				{
					// Cancelling the token ends the delay with an exception, and the wait reports
					// false instead of rethrowing.
					await Task.Delay(TimeSpan.FromMilliseconds(PollInterval), ct);
				}
				catch (Exception e)
				{
					Log.Error(e.Message);
					result = false;
					break;
				}

				if (CheckAivManagerState(OurManagerClient, stateType))
				{
					result = true;
					break;
				}

				// Rounding happens before the check, so the loop ends once less than half a second
				// remains. It can also end after the deadline by up to one poll interval plus a
				// status call.
				var numSeconds = Math.Round((endTime - DateTime.Now).TotalSeconds);
				if (numSeconds < 0)
				{
					// Timeout
					Log.Error("Timeout");
					result = false;
					break;
				}
				else
				{
					Log.Debug("{0} second{1} until timeout", numSeconds, (int) numSeconds == 1 ? "" : "s");
				}
			}
			return result;
		}

		private void RaiseStatusEvent(StateType stateType, StepType stepType, int progress, bool success = true)
		{
			StateType stepStateType;
			if (!success)
			{
				stepStateType = StateType.Failed;
			}
			else
			{
				// A progress of 100 or more counts as Finished. Any failure overrides that as
				// Failed, whatever the progress.
				stepStateType = (progress < 100) ? StateType.InProgress : StateType.Finished;
			}
			var status = new AivTestStatus
			{
				ProgressPercent = 0,
				State = stateType,
				Step = new List<AivStep>
				{
					new AivStep
					{
						Name = stateType.ToString(),
						ProgressPercent = progress,
						StateType = stepStateType,
						Type = stepType
					}
				}
			};
			RaiseEvent(StatusChanged, status);
		}

		private void RaiseEvent<T>(EventHandler<T> handler, T args)
			where T : EventArgs
		{
			if (handler != null)
			{
				handler(this, args);
			}
			else
			{
				Log.Error("EventHandler null, something is wrong.");
			}
		}

		// We have to make sure that the ID format is correct, so let's call it something valid
		private static bool TryGenerateNodeId(out string id)
		{
			var macId = GetMacAddress();
			var rgx = new Regex("[^A-Fa-f0-9]");
			// Strips everything except hex digits, e.g. "00:1A:2B:3C:4D:5E" becomes
			// "001A2B3C4D5E". The result is null when no IP-enabled adapter was found.
			id = macId != null ? rgx.Replace(macId, "") : null;
			return id != null;
		}

	}
}
