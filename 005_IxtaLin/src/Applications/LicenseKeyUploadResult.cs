/*
 * Success is first, so an unset result reads as Success rather than Error.
 */
namespace IxtaLin.Applications;

    public enum LicenseKeyUploadResult
    {
        Success,
        InvalidLicenseKey,
        UploadFailed,
        ApplicationIdDoesNotMatch,
        ApplicationVersionNotInSpan,
        BadConfiguration,
        IncorrectSerialNumber,
        Error
    }
