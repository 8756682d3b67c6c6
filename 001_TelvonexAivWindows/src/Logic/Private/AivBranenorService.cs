/*
 * Uses the injected parameter and image clients to fetch camera snapshots and to read, write and
 * later restore the exposure value of each video source. GetSnapshotsAsync starts one snapshot
 * task per camera setting and records a matching attachment placeholder on a Subject for each
 * serial number. When all tasks finish, it fills the placeholders in the same order.
 * GetExposureValuesAsync asks each device for its number of sources, then for each source's
 * exposure value, and stores the readings in previousValues. RestoreExposureValuesAsync writes
 * that stored list back once through SetExposureAsync and empties it, so it does nothing unless
 * GetExposureValuesAsync ran first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;
using IxtaLin;
using IxtaLin.Image;
using IxtaLin.Param;
using static IxtaLin.Parameters;
using Log = Telvonex.Core.Logging.Log;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    internal class AivBranenorService : IAivBranenorService
    {
        private const string AttachmentContentTypeImageJpeg = "image/jpeg;base64";
        private const string AttachmentIdSnapshot = "snapshot:";
        private const string AttachmentTypeDevice = "device";
        /// <summary>
        /// Used only when a device's exposure reply has entries but its first entry has no value.
        /// </summary>
        private const string DefaultExposureValue = "50";
        private const int DefaultVideoSourcePort = 1;
        private readonly IParamClient paramClient;
        private readonly IImageClient imageClient;
        /// <summary>
        /// Holds the readings from the latest GetExposureValuesAsync call, one tuple per device in
        /// request order. A null list marks a device whose source count was zero or unreadable, and
        /// a null element marks a source that gave no value.
        /// </summary>
        private readonly List<Tuple<BranenorDevice, List<string>>> previousValues;

        public AivBranenorService(IImageClient imageClient, IParamClient paramClient)
        {
            this.imageClient = imageClient;
            this.paramClient = paramClient;
            previousValues = new List<Tuple<BranenorDevice, List<string>>>();
        }

        /// <summary>
        /// PutSnapShotsInSubjects pairs snapshot tasks with attachment placeholders by position, so
        /// each placeholder added here must get exactly one task. Subjects are keyed by
        /// SerialNumber, so several camera settings of one device end up as several attachments on
        /// a single Subject.
        /// </summary>
        public async Task<List<Subject>> GetSnapshotsAsync(IReadOnlyList<AivDeviceSettings> deviceSettings, CancellationToken ct)
        {
            var snapShotTasks = new List<Task<byte[]>>();
            var subjects = new List<Subject>();
            foreach (var device in deviceSettings)
            {
                var userCredentials = new NetworkCredential
                {
                    UserName = device.Credentials.UserName,
                    Password = device.Credentials.Password
                };

                foreach (var cameraSetting in device.CameraSettings)
                {
                    // A port that does not parse leaves port at 0 instead of failing.
                    int.TryParse(cameraSetting.VideoSourcesPort, out var port);
                    var videoSource = new BranenorVideoSource(
                        device.IpAddress,
                        device.Port,
                        userCredentials,
                        port,
                        device.SecurityMode,
                        null,
                        null);

                    // Only a BranenorException thrown while the snapshot is being started lands
                    // here; a failure of the running snapshot becomes an empty array inside
                    // AddSnapshotAttachmentToSubject.
                    try
                    {
                        subjects = AddSnapshotAttachmentToSubject(subjects, device.SerialNumber, videoSource, snapShotTasks, ct);
                    }
                    catch (BranenorException ex)
                    {
                        Log.Info("Unable to get snapshot, error {0}", ex.Message);
                    }
                }
            }

            // The results keep the order in which the tasks were queued, which is the order
            // PutSnapShotsInSubjects expects.
            var snapshots = await Task.WhenAll(snapShotTasks.ToArray());
            return PutSnapShotsInSubjects(subjects, snapshots);
        }

        public async Task<List<Tuple<BranenorDevice, List<string>>>> GetExposureValuesAsync(
            IReadOnlyList<BranenorDevice> devices,
            CancellationToken ct)
        {
            // The first round asks each device only for its number of sources. A device that fails
            // returns null from TryGetParametersAsync, and GetNbrOfStreams counts that as zero
            // sources.
            IList<string> parameters = new List<string> { ImageSource.NbrOfSources };
            // Cleared so that the returned list, and the state that RestoreExposureValuesAsync
            // uses, cover only the devices of this call.
            previousValues.Clear();

            var streams = new List<Task<NameValueCollection>>();
            foreach (var device in devices)
            {
                streams.Add(TryGetParametersAsync(device, parameters, ct));
            }

            var streamsPerDevices = await Task.WhenAll(streams);

            var exposureValues = new List<Task<NameValueCollection>>();
            // Queues one request per source, device by device. For two devices with 2 and 1
            // sources the order is d0/s0, d0/s1, d1/s0, and the loop below reads result in that
            // same order.
            for (var i = 0; i < streamsPerDevices.Length; i++)
            {
                for (var j = 0; j < GetNbrOfStreams(streamsPerDevices[i]); j++)
                {
                    IList<string> exposureValueSettings = new List<string> { ImageSource.I(j).Sensor.ExposureValue };
                    exposureValues.Add(TryGetParametersAsync(devices[i], exposureValueSettings, ct));
                }
            }

            var result = await Task.WhenAll(exposureValues);

            var resultIndex = 0;
            for (var i = 0; i < devices.Count; i++)
            {
                var devicevalue = new List<string>();

                // A device with zero sources gets a null list, which SetExposureAsync reports as
                // FailedToSetParameters.
                if (GetNbrOfStreams(streamsPerDevices[i]) == 0)
                {
                    previousValues.Add(new Tuple<BranenorDevice, List<string>>(devices[i], null));
                    continue;
                }

                for (var j = 0; j < GetNbrOfStreams(streamsPerDevices[i]); j++)
                {
                    // resultIndex must advance for every source, including empty replies, to stay
                    // aligned with the queued tasks. A source with no value keeps a null entry,
                    // which SetExposureAsync skips, so later sources keep their index.
                    if (result[resultIndex++]?.Count > 0)
                    {
                        // Takes the first value of the first key, so a reply whose single key
                        // holds "70" stores "70".
                        devicevalue.Add(result[resultIndex - 1]?.GetValues(0)?[0] ?? DefaultExposureValue);
                    }
                    else
                    {
                        devicevalue.Add(null);
                    }
                }

                previousValues.Add(new Tuple<BranenorDevice, List<string>>(devices[i], devicevalue));
            }

            // This is the field itself, not a copy, so a later GetExposureValuesAsync or
            // RestoreExposureValuesAsync also empties the list the caller received.
            return previousValues;
        }

        /// <summary>
        /// Returns only the devices that were skipped or whose write failed, each paired with a
        /// reason. An empty list means that no queued write reported a failure.
        /// </summary>
        public async Task<List<Tuple<BranenorDevice, LowLightSettingsResult>>> SetExposureAsync(
            IReadOnlyList<Tuple<BranenorDevice, List<string>>> values,
            CancellationToken ct)
        {
            var excludeDevices = new List<Tuple<BranenorDevice, LowLightSettingsResult>>();
            var setParamListTask = new List<Task<BranenorDevice>>();
            foreach (var item in values)
            {
                var setParameters = new NameValueCollection();
                var index = 0;
                // A device with no list, or with only null entries, gets no request.
                // GetLowLightSettingsResult gives FailedToSetParameters for a missing list and
                // NotApplicable for a list of nulls.
                if ((item?.Item2?.Count(v => v != null) ?? 0) == 0)
                {
                    excludeDevices.Add(Tuple.Create(item?.Item1, GetLowLightSettingsResult(item)));
                    continue;
                }

                var devicevalues = item?.Item2 ?? new List<string>();
                // index follows the position in the list, null entries included, so value k goes
                // to ImageSource.I(k). For ["40", null, "60"], sources 0 and 2 are written and
                // source 1 is left as it is.
                foreach (var value in devicevalues)
                {
                    if (value == null)
                    {
                        index++;
                        continue;
                    }

                    // Each non-null value adds its key to this device's setParameters and sends
                    // one request with that collection, so n non-null values give n requests.
                    setParameters.Add(ImageSource.I(index).Sensor.ExposureValue, value);
                    var setTask = SendSetParameterRequestAsync(item?.Item1, UserGroup.Operator, setParameters, ct);
                    setParamListTask.Add(setTask);
                    index++;
                }
            }

            // Each task yields null when its write went through and the device when it failed, so
            // a device appears once for every failed request.
            var setParamTask = await Task.WhenAll(setParamListTask);
            excludeDevices.AddRange(setParamTask.Where(device => device != null).Select(device => Tuple.Create(device, LowLightSettingsResult.FailedToSetParameters)));
            excludeDevices.RemoveAll(item => item == null);

            return excludeDevices;
        }

        /// <summary>
        /// Builds one BranenorDevice per setting, in input order, from the address, port,
        /// credentials and security mode.
        /// </summary>
        public List<BranenorDevice> ConvertToBranenorDevices(IReadOnlyList<AivDeviceSettings> deviceSettings)
        {
            var deviceCredentials = new List<BranenorDevice>();

            foreach (var setting in deviceSettings)
            {
                var userCredentials = new NetworkCredential(setting.Credentials.UserName, setting.Credentials.Password);
                deviceCredentials.Add(new BranenorDevice(
                    setting.IpAddress,
                    setting.Port,
                    userCredentials,
                    setting.SecurityMode,
                    null,
                    null));
            }

            return deviceCredentials;
        }

        /// <summary>
        /// Replays the readings saved by the last GetExposureValuesAsync with a token that is never
        /// cancelled. The list returned by SetExposureAsync is not inspected, so the result is true
        /// whenever the call completes, and also when nothing was stored.
        /// </summary>
        public async Task<bool> RestoreExposureValuesAsync()
        {
            if (previousValues.Count == 0)
            {
                return true;
            }

            var cancellationTokenSource = new CancellationTokenSource();
            await SetExposureAsync(previousValues, cancellationTokenSource.Token);
            // Cleared only after the write finishes, because SetExposureAsync enumerates this same
            // list; clearing it earlier would send nothing.
            previousValues.Clear();

            return true;
        }

        /// <summary>
        /// Separates the two skip cases of SetExposureAsync. A null list, which comes from an
        /// unread source count or a null tuple, gives FailedToSetParameters; any other list gives
        /// NotApplicable.
        /// </summary>
        private static LowLightSettingsResult GetLowLightSettingsResult(Tuple<BranenorDevice, List<string>> tuple)
        {
            return tuple?.Item2 == null ? LowLightSettingsResult.FailedToSetParameters : LowLightSettingsResult.NotApplicable;
        }

        /// <summary>
        /// Reads the parameters with Operator rights. It returns null instead of throwing on a
        /// BranenorException, so callers treat null as no answer.
        /// </summary>
        private async Task<NameValueCollection> TryGetParametersAsync(
            BranenorDevice device,
            IList<string> parameters,
            CancellationToken ct)
        {
            try
            {
                return await paramClient.GetParametersAsync(
                    device,
                    UserGroup.Operator,
                    parameters,
                    ct,
                    null);
            }
            catch (DigestNotSupportedException)
            {
                // Retries once with Basic over the device's own transport, so HTTPS stays HTTPS;
                // a failed retry gives null like any other failure.
                return await paramClient.GetParametersAsync(
                    new BranenorDevice(device.Address, device.Port, device.Credentials, device.SecurityMode.ToBasic(), device.NetworkInterfaceId, null),
                    UserGroup.Operator,
                    parameters,
                    ct,
                    null)
                    .Catch()
                    .Exception<BranenorException>(e => (NameValueCollection)null);
            }
            catch (BranenorException e)
            {
                Log.Debug("Error while getting BRANENOR parameter " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns null when the write went through or the retry path ended in time, and returns
        /// the device when it gave up. SetExposureAsync collects the non-null results as failures.
        /// </summary>
        private async Task<BranenorDevice> SendSetParameterRequestAsync(
            BranenorDevice branenorDevice,
            UserGroup userGroup,
            NameValueCollection settingValues,
            CancellationToken ct)
        {
            try
            {
                // The outer handlers also catch what the Basic-auth retry throws.
                try
                {
                    await paramClient.SetParametersAsync(branenorDevice, userGroup, settingValues, ct);
                }
                catch (DigestNotSupportedException)
                {
                    await paramClient.SetParametersAsync(new BranenorDevice(branenorDevice.Address, branenorDevice.Port, branenorDevice.Credentials, branenorDevice.SecurityMode.ToBasic(), branenorDevice.NetworkInterfaceId, null), userGroup, settingValues, ct);
                }
            }
            catch (NoContactException)
            {
                // On NoContactException the write is retried for up to one minute; other Branenor
                // errors fail at once.
                return await ResendRequestAsync(branenorDevice, userGroup, settingValues);
            }
            catch (BranenorException)
            {
                Log.Info("AIV could not set exposure value for device: " + branenorDevice.Address);
                return branenorDevice;
            }

            return null;
        }

        private async Task<BranenorDevice> ResendRequestAsync(
            BranenorDevice branenorDevice,
            UserGroup userGroup,
            NameValueCollection settingValues)
        {
            // This token source is not linked to the caller's ct, so the caller's cancellation
            // does not stop the retries. It controls both the retry loop and the delay.
            var cancellationTokenSource = new CancellationTokenSource();

            var setParamTask = ResendParamRequestAsync(branenorDevice, userGroup, settingValues, cancellationTokenSource.Token);

            var timeoutDuration = TimeSpan.FromMinutes(1);
            // Races the retry loop against a one-minute delay. If the loop finishes first, null is
            // returned as success.
            var firstTaskToFinish = await Task.WhenAny(setParamTask, Task.Delay(timeoutDuration, cancellationTokenSource.Token));

            if (firstTaskToFinish == setParamTask)
            {
                return null;
            }

            // Cancelling stops ResendParamRequestAsync, which would otherwise keep retrying after
            // the device has been reported.
            cancellationTokenSource.Cancel();

            Log.Warn("Could not connect to camera: " + branenorDevice.Address + " within time limit");
            return branenorDevice;
        }

        /// <summary>
        /// Appends one placeholder and one snapshot task for this videoSource, which keeps them in
        /// step for PutSnapShotsInSubjects. A Subject with the given serial number is reused;
        /// otherwise a device Subject is added with the placeholder as its only attachment. Ids are
        /// "snapshot:" followed by VideoSourceIndex + 1.
        /// </summary>
        private List<Subject> AddSnapshotAttachmentToSubject(
            List<Subject> subjects,
            string serialNumber,
            BranenorVideoSource videoSource,
            List<Task<byte[]>> snapShotTasks,
            CancellationToken ct)
        {
            var snapShotOptions = new SnapshotOptions();
            var subject = subjects.Find(x => x.Id.Equals(serialNumber, System.StringComparison.InvariantCulture));

            if (subject != null)
            {
                var subjectBinaryData = new List<BinaryData>();
                // Attachment is an array, so the existing items are copied into a list, the new
                // placeholder is appended, and the array is replaced further down.
                subjectBinaryData.AddRange(subject.Attachment);
                subjectBinaryData.Add(new BinaryData
                {
                    ContentType = AttachmentContentTypeImageJpeg,
                    Id = AttachmentIdSnapshot + (videoSource.VideoSourceIndex + 1)
                });

                // A BranenorException from the snapshot becomes an empty array, so one camera
                // cannot fault the whole WhenAll.
                snapShotTasks.Add(
                    imageClient.GetSnapshotAsync(videoSource, snapShotOptions, ct)
                        .Catch()
                        .Exception<BranenorException>(e => new byte[0]));
                subject.Attachment = subjectBinaryData.ToArray();
            }
            else
            {
                subjects.Add(new Subject
                {
                    Attachment = new[]
                    {
                        new BinaryData
                        {
                            ContentType = AttachmentContentTypeImageJpeg,
                            Id = AttachmentIdSnapshot + (videoSource.VideoSourceIndex + 1)
                        }
                    },
                    Type = AttachmentTypeDevice,
                    Id = serialNumber
                });
                var snapshotTask = imageClient.GetSnapshotAsync(videoSource, snapShotOptions, ct)
                    .Catch()
                    .Exception<BranenorException>(e => new byte[0]);
                snapShotTasks.Add(snapshotTask);
            }

            return subjects;
        }

        /// <summary>
        /// Parses the first value of the first key as an integer. A null collection, a collection
        /// without keys or a non-numeric value gives 0 and a warning; a reply whose key holds "4"
        /// gives 4.
        /// </summary>
        private static int GetNbrOfStreams(NameValueCollection nameValueCollection)
        {
            string nbrOfStreams = null;
            if (nameValueCollection?.HasKeys() == true)
            {
                nbrOfStreams = nameValueCollection.GetValues(0)?.FirstOrDefault();

                if (int.TryParse(nbrOfStreams, out var streamCount))
                {
                    return streamCount;
                }
            }

            Log.Warn($"Failed to parse number of streams: {nbrOfStreams}");
            return 0;
        }

        /// <summary>
        /// Walks the subjects and their attachments in order and consumes one snapshot per
        /// attachment. An empty snapshot replaces its placeholder with null, so callers can find
        /// null entries in Attachment.
        /// </summary>
        private List<Subject> PutSnapShotsInSubjects(List<Subject> subjects, byte[][] snapShots)
        {
            var snapShotsIndex = 0;
            foreach (var subject in subjects)
            {
                for (var index = 0; index < subject.Attachment.Length; index++)
                {
                    if (snapShots[snapShotsIndex].Length != 0)
                    {
                        subject.Attachment[index].Data = snapShots[snapShotsIndex];
                    }
                    else
                    {
                        subject.Attachment[index] = null;
                    }

                    snapShotsIndex++;
                }
            }

            return subjects;
        }

        /// <summary>
        /// Retries the write until it succeeds or ct is cancelled, waiting one second before each
        /// attempt. The one-minute limit in ResendRequestAsync therefore allows no more than about
        /// sixty attempts. Returns null on success.
        /// </summary>
        private async Task<BranenorDevice> ResendParamRequestAsync(
            BranenorDevice branenorDevice,
            UserGroup userGroup,
            NameValueCollection settingValues,
            CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                await Task.Delay(1000, ct);

                try
                {
                    // The DigestNotSupported fallback is not repeated here; any BranenorException
                    // other than NoContactException escapes the loop.
                    await paramClient.SetParametersAsync(branenorDevice, userGroup, settingValues, ct);
                }
                catch (NoContactException)
                {
                    Log.Debug("Could not connect to camera: " + branenorDevice.Address + "... retrying");
                    continue;
                }

                return null;
            }

            return branenorDevice;
        }
    }
}
