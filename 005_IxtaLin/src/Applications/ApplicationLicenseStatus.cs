/*
 * Unknown is first and so is the default, while None is a separate member.
 */
namespace IxtaLin.Applications;

    public enum ApplicationLicenseStatus
    {
        Unknown,
        Valid,
        Invalid,
        Missing,
        Custom,
        None
    }
