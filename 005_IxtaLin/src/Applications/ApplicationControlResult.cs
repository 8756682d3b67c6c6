/*
 * Success is the first member, so a default value of this enum reads as Success.
 */
namespace IxtaLin.Applications;

public enum ApplicationControlResult
{
        Success,
        ApplicationNotFound,
        ApplicationAlreadyRunning,
        ApplicationNotRunning,
        CouldNotStartApplication,
        AnotherApplicationIsAlreadyRunning,
        Error
}
