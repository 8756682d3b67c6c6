/*
 * Turns one test from the report data into a result value and a list of distinct issues. The
 * constructor collects the test, its direct subtests except those typed "Stress", and the subjects
 * of all of these. It then gathers every error they hold and keeps one issue per code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public enum TestResultEnum
    {
        Unknown,
        Passed,
        NotPassed,
        Canceled,
    }

    public class TestResult
    {
        /// <summary>
        /// Result starts as NotPassed from its initializer, so a null test leaves Result as
        /// NotPassed and Issues as null.
        /// </summary>
        public TestResult(Test test)
        {
            this.Issues = null;

            if (test == null)
            {
                Log.Debug($"Inparameter {nameof(test)} is null");
                return;
            }
            // If the conversion throws, the error is logged and Result becomes Unknown.
            try { this.Result = (TestResultEnum)test.Result; }
            catch (Exception ex) when (ex.IsNotFatal()) { Log.Error($"Failed to cast test result [{test.Result}]"); this.Result = TestResultEnum.Unknown; }

            List<Test> allTests = new List<Test>() { test };

            // There can be subtests if the test is a summarytest (like the 'Stability'-test)
            if (test.Tests != null)
            {
                // Only one level of subtests is read; their own Tests are not searched.
                allTests.AddRange(from t in test.Tests
                                  where t.Type != "Stress"
                                  select t);
            }

            // Issues
            var allErrors = new List<Error>();
            // A null error or subject array counts as empty.
            allErrors.AddRange(from t in allTests from e in t.Error ?? new Error[0] select e);

            var allSubtests = from x in allTests from x1 in x.Subjects ?? new Facades.Subject[0] select x1;
            allErrors.AddRange(from s in allSubtests from e in s.Error ?? new Error[0] select e);

            // we have to filter out multiple errors of the same issue
            this.Issues = (from e in allErrors select new Issue(e)).GroupBy(i => i.Code).Select(g => g.First()).ToList(); // regroup by Code to make sure they are unique
        }

        public TestResultEnum Result { get; set; } = TestResultEnum.NotPassed;

        public IEnumerable<Issue> Issues { get; set; }
    }
}
