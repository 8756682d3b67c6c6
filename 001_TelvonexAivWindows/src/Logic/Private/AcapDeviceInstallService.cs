/*
 * Installs and uninstalls an application on a BranenorDevice through IApplicationClient and turns
 * every outcome into an AcapResultCode. Each public call validates its arguments and checks the
 * token once, then hands the real work to IHttpThrottler, which decides when it runs. An install
 * uploads the package first and starts the application only if the upload returned Ok. Starting is
 * retried on lost contact, as often and as far apart as IAcapRetryConstants says. Contact,
 * credential and protocol exceptions become result codes, and progress reports 100 once the work
 * ends, whatever the outcome.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using IxtaLin;
using IxtaLin.Applications;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    [SingleInstance]
    class AcapDeviceInstallService : IAcapDeviceInstallService
    {
        readonly IApplicationClient applicationClient;
        readonly IAcapRetryConstants acapRetryConstants;
        readonly IHttpThrottler httpThrottler;

        public AcapDeviceInstallService(IApplicationClient applicationClient, IAcapRetryConstants acapRetryConstants, IHttpThrottler httpThrottler)
        {
            this.applicationClient = applicationClient;
            this.acapRetryConstants = acapRetryConstants;
            this.httpThrottler = httpThrottler;
        }

        /// <summary>
        /// The token is only checked here, before the work is queued; the client calls below get
        /// CancellationToken.None, so a later cancellation does not stop a queued or running
        /// install.
        /// </summary>
        public Task<AcapResultCode> InstallApplicationAsync(BranenorDevice branenorDevice, byte[] applicationFileContent, string applicationName, CancellationToken ct = default(CancellationToken), IProgress<int> progress = null)
        {
            Parameter.RequiresNotNull(branenorDevice);
            Parameter.RequiresNotNull(applicationFileContent);
            Parameter.RequiresNotNullOrWhiteSpace(applicationName);
            Log.Debug("Start installing application {0} to {1}", applicationName, branenorDevice);

            if (ct.IsCancellationRequested)
            {
                // Progress is set to 100 even on cancellation, so a listener sees the operation as
                // finished.
                if (progress != null)
                {
                    progress.Report(100);
                }
                return TaskBuilder.FromIsCanceled<AcapResultCode>();

            }

            // The lambda defers the whole install, so the throttler controls when the upload
            // starts.
            return httpThrottler.ThrottleAsync(() => InstallApplicationInternalAsync(branenorDevice, applicationFileContent, applicationName, progress));
        }

        public Task<AcapResultCode> UninstallApplicationAsync(BranenorDevice branenorDevice, string applicationName, CancellationToken ct = default(CancellationToken), IProgress<int> progress = null)
        {
            Parameter.RequiresNotNull(branenorDevice);
            Parameter.RequiresNotNullOrWhiteSpace(applicationName);
            Log.Debug("Start uninstalling application {0} to {1}", applicationName, branenorDevice);

            if (ct.IsCancellationRequested)
            {
                if (progress != null)
                {
                    progress.Report(100);
                }
                return TaskBuilder.FromIsCanceled<AcapResultCode>();

            }

            // As with install, cancellation is only seen before the removal is queued.
            return httpThrottler.ThrottleAsync(() => UninstallApplicationInternalAsync(branenorDevice, applicationName, progress));
        }

        /// <summary>
        /// Any exception other than the three caught below leaves this method, yet the finally
        /// block still reports 100.
        /// </summary>
        private async Task<AcapResultCode> InstallApplicationInternalAsync(BranenorDevice branenorDevice, byte[] applicationFileContent, string applicationName, IProgress<int> progress = null)
        {
            try
            {
                var uploadResult = await UploadApplicationAsync(branenorDevice, applicationFileContent);
                if (uploadResult != AcapResultCode.Ok)
                {
                    return uploadResult;
                }

                // A NoContactException that StartApplicationAsync rethrows after its last retry
                // lands in the catch below and becomes DeviceCommunicationError.
                return await StartApplicationAsync(branenorDevice, applicationName);
            }
            catch (NoContactException)
            {
                Log.Warn("No contact with {0}", branenorDevice);
                return AcapResultCode.DeviceCommunicationError;
            }
            catch (InvalidCredentialsException)
            {
                Log.Warn("Invalid credentials when communicating with {0}", branenorDevice);
                return AcapResultCode.DeviceInvalidCredentials;
            }
            catch (BranenorProtocolException ex)
            {
                Log.Warn("Protocol exception from {0}. {1}", branenorDevice, ex);
                return AcapResultCode.DeviceError;
            }
            finally
            {
                if (progress != null)
                {
                    progress.Report(100);
                }
            }
        }

        /// <summary>
        /// Maps the upload result to a code. VerificationFailed, PackageTooLarge and
        /// PackageNotCompatible all map to CorruptApplication; only PackageNotValid keeps its own
        /// code.
        /// </summary>
        private async Task<AcapResultCode> UploadApplicationAsync(BranenorDevice branenorDevice, byte[] applicationFileContent)
        {
            var applicationFileMemoryStream = new MemoryStream(applicationFileContent);

            try
            {
                // The factory hands the client this one stream instance on every call.
                var uploadResult = await applicationClient.UploadApplicationAsync(branenorDevice, () => applicationFileMemoryStream, CancellationToken.None);
                switch (uploadResult)
                {
                    case ApplicationUploadResult.Success:
                        Log.Debug("Application successfully uploaded for {0}", branenorDevice);
                        return AcapResultCode.Ok;

                    case ApplicationUploadResult.PackageNotValid:
                        Log.Warn("Package not valid for {0}", branenorDevice);
                        return AcapResultCode.PackageNotValid;
                       
                    case ApplicationUploadResult.VerificationFailed:
                        Log.Warn("Package verification failed for {0}", branenorDevice);
                        return AcapResultCode.CorruptApplication;

                    case ApplicationUploadResult.PackageTooLarge:
                        Log.Warn("Package too large for {0}", branenorDevice);
                        return AcapResultCode.CorruptApplication;

                    case ApplicationUploadResult.PackageNotCompatible:
                        Log.Warn("Package not compatible for {0}", branenorDevice);
                        return AcapResultCode.CorruptApplication;

                    case ApplicationUploadResult.Error:
                        Log.Warn("Upload application returned unknown error on {0}", branenorDevice);
                        return AcapResultCode.DeviceError;

                    default:
                        // An enum value not listed here throws instead of returning a code, and
                        // none of the caller's catch clauses map it.
                        throw Asserter.FailException("Unknown result: " + uploadResult);
                }
            }
            finally
            {
                // Closed in finally only after the awaited upload has completed, so the client
                // never reads a closed stream.
                applicationFileMemoryStream.Close();
            }
        }

        /// <summary>
        /// Only NoContactException is retried; any other exception ends the loop at once. With the
        /// shipped constants (5 retries, 5 seconds), a device that stays unreachable sees 6
        /// attempts with five 5-second waits between them before the exception is rethrown.
        /// </summary>
        private async Task<AcapResultCode> StartApplicationAsync( BranenorDevice branenorDevice, string applicationName)
        {
            Log.Debug("Starting application {0} on {1}", applicationName, branenorDevice);

            var numberOfRetries = 0;
            while (true)
            {             
                try
                {
                    var startResult = await applicationClient.StartApplicationAsync(branenorDevice, applicationName, CancellationToken.None);
                    switch (startResult)
                    {
                        case ApplicationControlResult.Success:
                            Log.Debug("Application successfully started on {0}", branenorDevice);
                            return AcapResultCode.Ok;

                        case ApplicationControlResult.ApplicationNotFound:
                            Log.Warn("Application was not found on {0}", branenorDevice);
                            return AcapResultCode.ApplicationNotStarted;

                        case ApplicationControlResult.ApplicationAlreadyRunning:
                            Log.Info("Application was already started on {0}", branenorDevice);
                            // An application that is already running counts as a successful
                            // install.
                            return AcapResultCode.Ok;

                        case ApplicationControlResult.CouldNotStartApplication:
                            Log.Warn("Application could not be started on {0}", branenorDevice);
                            return AcapResultCode.ApplicationNotStarted;

                        case ApplicationControlResult.AnotherApplicationIsAlreadyRunning:
                            Log.Warn("Application could not be started on {0}. Another application is running.", branenorDevice);
                            return AcapResultCode.AnotherApplicationIsAlreadyRunning;

                        case ApplicationControlResult.Error:
                            Log.Warn("Start application returned unknown error on {0}", branenorDevice);
                            return AcapResultCode.ApplicationNotStarted;

                        default:
                            throw Asserter.FailException("Unknown result: " + startResult);
                    }
                }
                catch (NoContactException)
                {
                    // Trace with RetryCount 5: the counter goes 0, 1, ... 5 across the first five
                    // failures, and the sixth failure finds it equal to 5 and rethrows.
                    if (numberOfRetries == acapRetryConstants.RetryCount)
                    {
                        throw;
                    }

                    numberOfRetries++;
                }

                // Reached only after a caught NoContactException, because every branch of the
                // switch returns or throws.
                await TaskEx.Delay(acapRetryConstants.RetryInterval);
            }
        }

        /// <summary>
        /// Uses the same exception mapping as install, but removal is tried only once, with no
        /// retry.
        /// </summary>
        private async Task<AcapResultCode> UninstallApplicationInternalAsync(BranenorDevice branenorDevice, string applicationName, IProgress<int> progress = null)
        {
            try
            {
                return await RemoveApplicationAsync(branenorDevice, applicationName);
            }
            catch (NoContactException)
            {
                Log.Warn("No contact with {0}", branenorDevice);
                return AcapResultCode.DeviceCommunicationError;
            }
            catch (InvalidCredentialsException)
            {
                Log.Warn("Invalid credentials when communicating with {0}", branenorDevice);
                return AcapResultCode.DeviceInvalidCredentials;
            }
            catch (BranenorProtocolException ex)
            {
                Log.Warn("Protocol exception from {0}. {1}", branenorDevice, ex);
                return AcapResultCode.DeviceError;
            }
            finally
            {
                if (progress != null)
                {
                    progress.Report(100);
                }
            }
        }

        private async Task<AcapResultCode> RemoveApplicationAsync(BranenorDevice branenorDevice, string applicationName)
        {
            Log.Debug("Removing application {0} on {1}", applicationName, branenorDevice);

            var removeResult = await applicationClient.RemoveApplicationAsync(branenorDevice, applicationName, CancellationToken.None);
            switch (removeResult)
            {
                case ApplicationControlResult.Success:
                    Log.Debug("Application successfully removed on {0}", branenorDevice);
                    return AcapResultCode.Ok;

                // Unlike in StartApplicationAsync, a missing application here gives DeviceError,
                // not ApplicationNotStarted.
                case ApplicationControlResult.ApplicationNotFound:
                    Log.Warn("Application was not found on {0}", branenorDevice);
                    return AcapResultCode.DeviceError;

                case ApplicationControlResult.Error:
                    Log.Warn("Remove application returned unknown error on {0}", branenorDevice);
                    return AcapResultCode.DeviceError;

                default:
                    throw Asserter.FailException("Unknown result: " + removeResult);
            }
        }
    }
}
