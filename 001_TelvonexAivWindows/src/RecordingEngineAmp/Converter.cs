/*
 * Builds the recording engine's inputs from the request settings: each storage setting becomes a
 * Storer with its id, folder and usage cap, and each camera of each device becomes a Streamer
 * whose URL comes from the given builder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxtaLin;
using Telvonex.Aiv.RecordingEngineAmp.Storage;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Aiv.Windows.Logic.Private;

namespace Telvonex.Aiv.RecordingEngineAmp
{
    /// <summary>
    /// Turns the request's devices and storages into the engine's streamers and storers.
    /// </summary>
    internal static class Converter
    {
        public static List<Storer> ToStorerList(IList<AivStorageSettings> storageSettings)
        {
            return storageSettings.Select(s => new Storer(s.Id, s.Directory, s.MaxUsagePercent)).ToList();
        }

        /// <summary>
        /// One stream per camera, with the highest recording profile in use; the camera index is
        /// the zero-based video source port plus one.
        /// </summary>
        public static List<Streamer> ToStreamerList(IReadOnlyList<AivDeviceSettings> deviceSettings, int preBuffer, IAivUrlBuilder urlBuilder)
        {
            var streamers = new List<Streamer>();
            foreach (var device in deviceSettings)
            {
                // Only the two HTTPS security modes pass true to the URL builder; every other mode
                // passes false.
                var isHttps = device.SecurityMode == BranenorSecurityMode.HttpsBasic || device.SecurityMode == BranenorSecurityMode.HttpsDigest;
                foreach (var camera in device.CameraSettings)
                {
                    // A port text that doesn't parse counts as 0, so "2" gives camera 3 and an
                    // empty value gives camera 1.
                    var cameraIndex = (int.TryParse(camera.VideoSourcesPort, out var port) ? port : 0) + 1;
                    var profile = RecordingProfileHelper.GetHighestUsedRecordingProfile(camera.RecordingSettings);
                    var url = urlBuilder.CreateStreamingUrl(device.IpAddress, device.Port, isHttps, profile.Fps,
                        profile.VideoCodec, profile.Resolution, cameraIndex, profile.Compression);
                    // The stream id joins serial number and camera index, e.g. "SN1:3"; missing
                    // credentials give a null user name and password, and every stream gets the
                    // same pre-buffer.
                    streamers.Add(new Streamer(
                        device.SerialNumber + ":" + cameraIndex.ToString(CultureInfo.InvariantCulture),
                        new Uri(url),
                        device.Credentials?.UserName,
                        device.Credentials?.Password,
                        camera.RecordingSettings.StorageId,
                        preBuffer));
                }
            }

            return streamers;
        }
    }
}
