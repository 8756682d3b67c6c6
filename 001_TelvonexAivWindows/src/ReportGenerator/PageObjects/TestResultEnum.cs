/*
 * Report-page test outcomes, with the same members in the same order as Facades.TestResult.
 */
namespace Telvonex.Aiv.Windows.ReportGenerator.PageObjects
{
    public enum TestResultEnum
    {
        Unknown,
        Passed,
        NotPassed,
        Canceled,
    }
}
