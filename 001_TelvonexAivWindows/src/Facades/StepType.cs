/*
 * Kinds of step an AivStep can represent; the stress test uses Test.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum StepType
    {
        Prepare,
        Deploy,
        Test,
        CleanUp,
        Unknown
    }
}
