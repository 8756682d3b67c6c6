/*
 * Merges the normal and low-light test results into one verdict and one issue list.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class OverallTestResult
    {
        /// <summary>
        /// Passed only when both inputs passed, and both must be non-null. Issues are merged normal
        /// first, null arrays count as empty, and duplicates by Code keep the first: normal A, B
        /// plus low-light B, C gives A, B from normal, then C.
        /// </summary>
        public OverallTestResult(TestResult normalTestResult, TestResult lowLightTestResult)
        {
            this.Result = new [] { normalTestResult, lowLightTestResult }.All(t => t.Result == TestResultEnum.Passed)
                ? TestResultEnum.Passed
                : TestResultEnum.NotPassed;

            var issues = new List<Issue>();
            issues.AddRange(normalTestResult.Issues ?? new Issue[0]);
            issues.AddRange(lowLightTestResult.Issues ?? new Issue[0]);

            this.Issues = issues.GroupBy(i => i.Code).Select(g => g.First()).ToList();
        }

        public TestResultEnum Result { get; set; }

        public IEnumerable<Issue> Issues { get; set; }
    }
}
