/*
 * Lists the processor architectures an application package can target, plus Unknown.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum AivAcapArchitecture
    {
        mipsisa32r2el,

        arm,

        armhf,

        Unknown
    }
}
