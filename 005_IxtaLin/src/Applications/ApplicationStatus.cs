/*
 * Unknown is first and so is the default status value.
 */
namespace IxtaLin.Applications;

    public enum ApplicationStatus
    {
        Unknown,
        Running,
        Stopped,
        Idle
    }
