/*
 * Gathers one report's test results for the page. Single throws unless the report has exactly one
 * Test. Its sub-tests are picked by Type "Stress", "Normal" and "LowLight", and a missing Type
 * passes null to the result. The overall result combines only the normal and low-light results.
 */
using Telvonex.Aiv.Windows.Facades;
using System.Linq;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class Result
    {
		public Result(Report report) {
			var test = report.Test.Single();

			StressTestResult = new StressTestResult(test.Tests.FirstOrDefault (t => t.Type == "Stress"));
			NormalConditions = new TestResult(test.Tests.FirstOrDefault(t => t.Type == "Normal"));
			LowLightSimulation = new TestResult(test.Tests.FirstOrDefault(t => t.Type == "LowLight"));
            InspectionResult = new OverallTestResult(NormalConditions, LowLightSimulation);

		}
        public StressTestResult StressTestResult { get; set; }
        public TestResult NormalConditions{ get; set; }
        public TestResult LowLightSimulation { get; set; }
        public OverallTestResult InspectionResult { get; set; }
    }
}
