/*
 * Enumerates result codes for success, cancellation, and device, communication, credential,
 * package, start and license key upload failures.
 */
namespace Telvonex.Aiv.Windows.Logic.Private
{
    #region Using Directives


    #endregion

    internal enum AcapResultCode
    {
        /// <summary>
        /// Ok is the first member, so it is the enum's default value.
        /// </summary>
        Ok,

        Canceled,

        DeviceError,

        DeviceCommunicationError,

        DeviceInvalidCredentials,

        CorruptApplication,

        PackageNotValid,

        ApplicationNotStarted,

        AnotherApplicationIsAlreadyRunning,

        LicenseKeyUploadInvalidKey,

        LicenseKeyUploadAppIdNotMatching,

        LicenseKeyUploadAppVersionNotInSpan,

        LicenseKeyUploadBadAppConfig,

        LicenseKeyUploadIncorrectSerialNo,

        LicenseKeyUploadError
    }
}
