using IxtaLin.Http.Cgi.ResultCode;

namespace IxtaLin.Disks
{
    /// <summary>
    /// List of known error codes that <see cref="IDiskClient"/> methods can return.
    /// </summary>
    public enum DiskErrorCode
    {
        /// <summary>
        /// Success, no known error.
        /// </summary>
        [ResultCodeValue(0)]
        None = 0,

        /// <summary>
        /// Server error, e.g. branenor could not complete the request.
        /// </summary>
        [ResultCodeValue(10)]
        ErrorWhileProcessingRequest = 10,

        /// <summary>
        /// The requested action is not supported, or the request failed to
        /// run in Telvonex Firmware.
        /// </summary>
        [ResultCodeValue(20)]
        InvalidRequest = 20,

        /// <summary>
        /// The requested file system for this specific device is not supported,
        /// or it is currently not possible to start a job due to an unsupported
        /// file system on the disk e.g. XFS . Note: Quiet hours can prevent
        /// migration, refer <see cref="IDiskClient.SetRequiredFileSystemAsync"/>
        /// or <see cref="IxtaLin.Recordings.IRecordingsClient.MigrateSegmentsAsync"/>
        /// for more details. NOTE: You want to call <see cref="IDiskClient.FormatDiskAsync(BranenorDevice, string, DiskFileSystem, System.Threading.CancellationToken)"/>
        /// again with a valid file system.
        /// </summary>
        [ResultCodeValue(30)]
        UnsupportedFileSystem = 30,

        /// <summary>
        /// The requested API version found in the request is not supported.
        /// </summary>
        [ResultCodeValue(40)]
        UnsupportedVersion = 40,

        /// <summary>
        /// The disk ID requested in the URL does not identify an existing disk.
        /// </summary>
        [ResultCodeValue(50)]
        InvalidDiskId = 50,

        /// <summary>
        /// Device does not support encrypting the disk.
        /// </summary>
        [ResultCodeValue(100)]
        DiskEncryptionNotSupported = 100,

        /// <summary>
        /// The specified passphrase may not be empty or contain spaces.
        /// </summary>
        [ResultCodeValue(110)]
        InvalidPassphrase = 110,

        /// <summary>
        /// The specified new passphrase may not be empty or contain spaces.
        /// </summary>
        [ResultCodeValue(120)]
        InvalidNewPassphrase = 120,

        /// <summary>
        /// The re-encrypted passphrase does not match the current passphrase.
        /// The specified passphrase may not be empty or contain spaces.
        /// </summary>
        [ResultCodeValue(130)]
        PassphraseDoesNotMatch = 130,

        /// <summary>
        /// The Disk Encryption enabled.
        /// </summary>
        [ResultCodeValue(140)]
        EncryptionAlreadyEnabled = 140,

        /// <summary>
        /// The Disk is unmounted.
        /// Decryption of not mounted disk fail. Please enounted it then try disable encryption.
        /// </summary>
        [ResultCodeValue(150)]
        DiskIsUnmounted = 150,

        /// <summary>
        /// The Disk is mounted.
        /// Encryption of already mounted disk may have issues. Please unenount it then try enable encryption.
        /// </summary>
        [ResultCodeValue(160)]
        DiskIsMounted = 160,
    }
}
