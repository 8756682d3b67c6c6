/*
 * Comparison kinds a test criterion can apply: less, greater, equal, not equal.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum CriterionType
    {
        LessThan,
        GreaterThan,
        Equal,
        NotEqual
    }
}
