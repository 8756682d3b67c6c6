/*
 * Test kinds that TestServiceConverter maps to their test service classes.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum TestType
    {
        Normal,
        Night,
        Stress
    }
}
