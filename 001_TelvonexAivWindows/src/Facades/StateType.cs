/*
 * Lifecycle states for a step; StressTestService uses Running, Passed, NotPassed and Failed.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum StateType
    {
        Deploying,
        Ready,
        Preparing,
        Running,
        Canceling,
        Passed,
        NotPassed,
        Canceled,
        Failed,
        Cleaning,
        Unknown,
        Pending,
        PassedWithErrors,
    }
}
