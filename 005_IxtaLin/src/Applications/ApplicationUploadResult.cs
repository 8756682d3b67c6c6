/*
 * Success is first, so a default value reads as Success.
 */
namespace IxtaLin.Applications;

public enum ApplicationUploadResult
{
        Success,
        PackageNotValid,
        VerificationFailed,
        PackageTooLarge,
        PackageNotCompatible,
        Error
}
