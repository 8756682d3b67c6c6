/*
 * Unknown is first and so is the enum's default value.
 */
namespace IxtaLin.Applications;

    public enum ApplicationErrorType
    {
        Unknown,
        BadRequest,
        NoSuchApplication,
        Internal
    }
