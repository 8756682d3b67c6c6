/*
 * Runs disk operations on a device by building query parameters with the request builder, sending
 * them to a fixed CGI path through the CGI client, and handing the raw text reply to the response
 * parser. Mount, unmount and format only start a job on the device, so after parsing the job id
 * they wait on the job client until the job finishes. The job client is given a polling interval
 * and an allowed number of polls without progress, which come from the constants at the end of the
 * class. The cleanup age bounds are checked locally, before any request is sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;
using IxtaLin.Common;

namespace IxtaLin.Disks.Private
{
  internal class DiskClient : IDiskClient
  {
    /// <summary>
    /// Every operation sends its request through this client and gets the device reply back as a
    /// string.
    /// </summary>
    private readonly ICgiClient cgiClient;
    /// <summary>
    /// Used only by mount, unmount and format, which start a device job and then wait on it.
    /// </summary>
    private readonly IJobClient jobClient;
    /// <summary>
    /// Turns each raw reply into a result or an error, so every call needs a parser method that
    /// matches its request.
    /// </summary>
    private readonly IResponseParser responseParser;
    /// <summary>
    /// Supplies the query parameters for every call except disk health, which sends an empty
    /// collection.
    /// </summary>
    private readonly IRequestBuilder requestBuilder;

    public DiskClient(
      ICgiClient cgiClient,
      IJobClient jobClient,
      IResponseParser responseParser,
      IRequestBuilder requestBuilder)
    {
      this.cgiClient = cgiClient;
      this.jobClient = jobClient;
      this.responseParser = responseParser;
      this.requestBuilder = requestBuilder;
    }

    /// <summary>
    /// These are inclusive bounds in days, checked by UpdateCleanupMaxAgeAsync before any request
    /// goes out, and exposed so callers can read the same range.
    /// </summary>
    public int CleanupMaxAgeMaxValue => 7000;

    public int CleanupMaxAgeMinValue => 0;

    public async Task<IEnumerable<Disk>> ListDisksAsync(BranenorDevice device, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var parameters = requestBuilder.MakeListDisksRequestParameters();

      const string cgiPath = "telvonex-cgi/disks/list.cgi";

      // ConfigureAwait(false) keeps the continuation off the caller's synchronization context, and
      // every request below follows the same pattern.
      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      return responseParser.ParseListDisksResponse(result);
    }

    public async Task<DiskCapabilities> GetCapabilitiesAsync(BranenorDevice device, string diskId, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);

      var parameters = requestBuilder.MakeGetCapabilitiesRequestParameters(diskId);

      const string cgiPath = "telvonex-cgi/disks/getcapabilities.cgi";

      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      return responseParser.ParseGetCapabilitiesResponse(result, diskId);
    }

    public async Task MountDiskAsync(BranenorDevice device, string diskId, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);

      Log.Info("Mounting the disk with id: {0}", diskId);

      var parameters = requestBuilder.MakeSetupMountDiskJobRequestParameters(diskId);

      const string cgiPath = "telvonex-cgi/disks/mount.cgi";

      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      // The mount request only starts a job, so the parsed value is the id of that job and not a
      // sign that the disk is mounted.
      var jobId = responseParser.ParseSetupMountDiskJobResponse(result, diskId);

      // Polls every 2 seconds and allows up to 60 polls without progress, about 120 seconds; the
      // label "mount" is passed along with the disk and job ids.
      await this.jobClient.WaitUntilJobIsFinishedAsync(device, "mount", diskId, jobId, MountAndUnmountPollingInterval, MountAndUnmountMaxNumberOfAllowedPollingWithoutProgress, ct).ConfigureAwait(false);
    }

    
    public async Task UnmountDiskAsync(BranenorDevice device, string diskId, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);

      var parameters = requestBuilder.MakeSetupUnmountDiskJobRequestParameters(diskId);

      const string cgiPath = "telvonex-cgi/disks/mount.cgi";

      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      var jobId = responseParser.ParseSetupUnmountDiskJobResponse(result, diskId);

      // This is the same wait as mount, with the label "unmount" and the same 2-second and 60-poll
      // limits.
      await this.jobClient.WaitUntilJobIsFinishedAsync(device, "unmount", diskId, jobId, MountAndUnmountPollingInterval, MountAndUnmountMaxNumberOfAllowedPollingWithoutProgress, ct).ConfigureAwait(false);
    }

    public Task FormatDiskAsync(BranenorDevice device, string diskId, DiskFileSystem fileSystem, CancellationToken ct)
    {
      // The default timeout is 30 polls × 5 seconds = 150 seconds, and the other overload turns it
      // back into ceil(150 / 5) = 30 polls. No progress callback is passed.
      return FormatDiskAsync(device, diskId, fileSystem, TimeSpan.FromSeconds(FormatMaxNumberOfAllowedPollingWithoutProgress * FormatPollingInterval.TotalSeconds), null, ct);
    }

    public async Task FormatDiskAsync(BranenorDevice device, string diskId, DiskFileSystem fileSystem, TimeSpan formatProgressTimeout, Action<int> currentProgressAction, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);
      // None and Illegal are rejected before any request is made; every other file system value
      // goes to the request builder.
      Parameter.Requires(fileSystem != DiskFileSystem.None && fileSystem != DiskFileSystem.Illegal, $"Formatting disk with file system {fileSystem} is not allowed.");
      // A zero or negative timeout would give zero or fewer allowed polls at the conversion below.
      Parameter.Requires(formatProgressTimeout.TotalSeconds > 0);

      var parameters = requestBuilder.MakeSetupFormatDiskJobRequestParameters(diskId, fileSystem);

      const string cgiPath = "telvonex-cgi/disks/format.cgi";

      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      var jobId = responseParser.ParseSetupFormatDiskJobResponse(result, diskId);

      // Converts the timeout into a poll count at the fixed 5-second interval, rounding up so a
      // leftover fraction still gets a poll. For example, 12 s gives ceil(2.4) = 3 polls and 0.5 s
      // gives 1.
      var formatMaxNumberOfAllowedPollingWithoutProgress = (int)Math.Ceiling(formatProgressTimeout.TotalSeconds / FormatPollingInterval.TotalSeconds);

      // Unlike mount and unmount, this wait also forwards currentProgressAction, which is null
      // when the short overload is used.
      await this.jobClient.WaitUntilJobIsFinishedAsync(
        device,
        "format",
        diskId,
        jobId,
        FormatPollingInterval,
        formatMaxNumberOfAllowedPollingWithoutProgress,
        ct,
        currentProgressAction).ConfigureAwait(false);
    }

    public async Task SetRequiredFileSystemAsync(BranenorDevice device, string diskId, RequiredFileSystem fileSystem, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);

      var parameters = requestBuilder.MakeSetRequiredFileSystemRequestParameters(diskId, fileSystem);

      const string cgiPath = "telvonex-cgi/disks/properties/setrequiredfs.cgi";

      var response = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      // The parser call is what checks the device reply; nothing is returned to the caller.
      this.responseParser.ParseSetRequiredFileSystemResponse(response);
    }

    public async Task EnableEncryptionAsync(BranenorDevice device, string diskId, string passphrase, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);
      // An empty passphrase is rejected here, before the request is built.
      Parameter.Requires(!string.IsNullOrEmpty(passphrase), "Parameter 'passphrase' must not be null or empty");

      var parameters = requestBuilder.MakeEnableDiskEncryptionRequestParameters(diskId, passphrase);

      const string cgiPath = "telvonex-cgi/disks/properties/enablediskencryption.cgi";

      var response = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      this.responseParser.ParseEnableDiskEncryptionResponse(response);
    }

    public async Task DisableEncryptionAsync(BranenorDevice device, string diskId, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);

      var parameters = requestBuilder.MakeDisableDiskEncryptionRequestParameters(diskId);

      const string cgiPath = "telvonex-cgi/disks/properties/disablediskencryption.cgi";

      var response = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      this.responseParser.ParseDisableDiskEncryptionResponse(response);
    }

    public async Task ChangeEncryptionPassphraseAsync(BranenorDevice device, string diskId, string oldPassphrase, string newPassphrase, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(diskId);
      // The old passphrase is checked only for null, so an empty old passphrase is still sent; the
      // new one must be non-empty.
      Parameter.RequiresNotNull(oldPassphrase);
      Parameter.Requires(!string.IsNullOrEmpty(newPassphrase), "Parameter 'newPassphrase' must not be null or empty");

      var parameters = requestBuilder.MakeChangeDiskPassphraseRequestParameters(diskId, oldPassphrase, newPassphrase);

      const string cgiPath = "telvonex-cgi/disks/properties/changediskpassphrase.cgi";

      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      this.responseParser.ParseChangeDiskPassphraseResponse(result);
    }

    public async Task<IReadOnlyList<DiskHealth>> GetDiskHealthAsync(BranenorDevice device, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      const string cgiPath = "telvonex-cgi/disks/gethealth.cgi";

      // This request takes no disk id and no parameters, so an empty collection is sent and the
      // parser returns the health entries found in the reply.
      var response = await this.cgiClient.GetStringAsync(device, cgiPath, new System.Collections.Specialized.NameValueCollection(), ct).ConfigureAwait(false);

      return this.responseParser.ParseGetDiskHealthResponse(response);
    }

    public async Task UpdateCleanupMaxAgeAsync(BranenorDevice device, string diskId, int maxAgeInDays, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      // The check is inclusive: 0 and 7000 pass, while -1 or 7001 throw BranenorException with the
      // accepted range in the message, and nothing is sent.
      if (maxAgeInDays < CleanupMaxAgeMinValue || maxAgeInDays > CleanupMaxAgeMaxValue)
      {
        throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "Value of max age was not in correct range, value was {0}, accepted range is {1}-{2}", maxAgeInDays, CleanupMaxAgeMinValue, CleanupMaxAgeMaxValue));
      }

      var parameters = requestBuilder.MakeUpdateCleanupMaxAgeRequestParameters(diskId, maxAgeInDays);

      const string cgiPath = "telvonex-cgi/disks/properties/setcleanupmaxage.cgi";

      var result = await this.cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);

      this.responseParser.ParseUpdateCleanupMaxAgeResponse(result);
    }

    /// <summary>
    /// Mount and unmount poll every 2 seconds and allow 60 polls without progress, about 120
    /// seconds.
    /// </summary>
    private static readonly TimeSpan MountAndUnmountPollingInterval = TimeSpan.FromSeconds(2);

    private const int MountAndUnmountMaxNumberOfAllowedPollingWithoutProgress = 60;

    /// <summary>
    /// Format polls every 5 seconds; 30 polls without progress give the 150-second default timeout
    /// of the short overload.
    /// </summary>
    private static readonly TimeSpan FormatPollingInterval = TimeSpan.FromSeconds(5);

    private const int FormatMaxNumberOfAllowedPollingWithoutProgress = 30;
  }
}
