using IxtaLin.Http.Cgi.ResultCode;

namespace IxtaLin.ExportRecording
{
   /// <summary>
   /// List of known error codes that SOAP Export method can return.
   /// </summary>
   public enum ExportErrorCode
    {
        /// <summary>
        /// Success, no known error.
        /// </summary>
        [ResultCodeValue(0)]
        None = 0,

        /// <summary>
        /// Server error, e.g. SOAP could not complete the request.
        /// </summary>
        [ResultCodeValue(10)]
        ErrorWhileProcessing = 10,

        /// <summary>
        /// The requested action is not supported, or the request failed to
        /// run in Telvonex Firmware.
        /// </summary>
        [ResultCodeValue(20)]
        InvalidRequest = 20,

        /// <summary>
        /// The requested API version found in the request is not supported.
        /// </summary>
        [ResultCodeValue(40)]
        UnsupportedVersion = 40,

        /// <summary>
        /// The recording ID requested in the URL does not identify an existing recording.
        /// </summary>
        [ResultCodeValue(110)]
        RecordingNotFound = 110,

        /// <summary>
        /// The requested start time is not a valid time (must be an integer value).
        /// </summary>
        [ResultCodeValue(120)]
        InvalidStartTime = 120,

        /// <summary>
        /// The requested stop time is not a valid time (must be an integer value).
        /// </summary>
        [ResultCodeValue(130)]
        InvalidStopTime = 130,

        /// <summary>
        /// THe start time is after the stop time.
        /// </summary>
        [ResultCodeValue(140)]
        StartAfterStop = 140,

        /// <summary>
        /// The requested start time is after the end of the recording, refer
        /// to <see cref="IExportRecordingClient.GetExportRecordingPropertiesAsync(
        /// IxtaLin.DeviceService.Model.BranenorDevice, ExportRecordingOptions, System.Threading.CancellationToken)"/>
        /// for more details.
        /// </summary>
        [ResultCodeValue(150)]
        RequestedStartAfterStop = 150,

        /// <summary>
        /// The requested stop time is before the start of the recording, refer
        /// to <see cref="IExportRecordingClient.GetExportRecordingPropertiesAsync(
        /// IxtaLin.DeviceService.Model.BranenorDevice, ExportRecordingOptions, System.Threading.CancellationToken)"/>
        /// for more details.
        /// </summary>
        [ResultCodeValue(160)]
        RequestedStopBeforeStart = 160,

        /// <summary>
        /// The format is not supported by this version of the API.
        /// </summary>
        [ResultCodeValue(170)]
        InvalidFormat = 170,

        /// <summary>
        /// The requested format is not compatible with the storage type the recording
        /// is stored on, e.g. Matroska on non-ext4 formatted devices. You want to call
        /// <see cref="IExportRecordingClient.GetRecordingAsync(
        /// IxtaLin.DeviceService.Model.BranenorDevice, IxtaLin.ExportRecording.ExportRecordingOptions, System.Threading.CancellationToken)"/>
        /// with a compatible format.
        /// Note this error is not returned from <see cref="IExportRecordingClient.ExportRecordingToExternalDiskAsync(
        /// IxtaLin.DeviceService.Model.BranenorDevice, IxtaLin.ExportRecording.ExportRecordingOptions, System.Threading.CancellationToken)"/>,
        /// where the format always defaults to Matroska.
        /// </summary>
        [ResultCodeValue(180)]
        IncompatibleFormat = 180,

        /// <summary>
        /// The job with the supplied id was not able to be found on the device.
        /// </summary>
        [ResultCodeValue(190)]
        JobNotFound = 190,

        /// <summary>
        /// The disk ID request in the URL does not identify an existing disk.
        /// </summary>
        [ResultCodeValue(200)]
        InvalidDisk = 200,

        /// <summary>
        /// The requested disk is not usable for export. This can happen when the
        /// disk is illegal or being migrated. You want to call into
        /// <see cref="IxtaLin.Disks.IDiskClient.FormatDiskAsync(
        /// IxtaLin.DeviceService.Model.BranenorDevice, string, IxtaLin.Disks.DiskFileSystem, System.TimeSpan, System.Action{int}, System.Threading.CancellationToken)"/>
        /// or wait for a migration to complete via
        /// <see cref="IxtaLin.Recordings.IRecordingsClient.IsMigrationOngoingAsync(
        /// IxtaLin.DeviceService.Model.BranenorDevice,System.Threading.CancellationToken)"/>.
        /// </summary>
        [ResultCodeValue(210)]
        UnusableDisk = 210,

        /// <summary>
        /// Unable to create the export job as the device limit has already been reached.
        /// </summary>
        [ResultCodeValue(220)]
        MaxNumberOfJobsReached = 220,

        /// <summary>
        /// The provided file path is not valid.
        /// </summary>
        [ResultCodeValue(230)]
        InvalidFilePath = 230

    }
}
