/*
 * Exact, case-sensitive strings that Convert.ToDirectionEnum matches to the In and Out directions.
 */
namespace IxtaLin.AccessControl.Private
{
    internal static class AccessControlPointDirectionValues
    {
        public const string In = "in";
        public const string Out = "out";
    }
}
