/*
 * Wraps a test's upper and lower capacity-utilization measurables for the stress-test report page,
 * falling back to null-object measurables when lookup throws.
 */
using System;
using System.Linq;

using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.ReportGenerator.PageObjects
{
    public class StressTestResult : TestResult
    {
        public StressTestResult(Test test)
            : base(test)
        {
            if (test == null)
            {
                Log.Debug("Inparameter test is null");
                // An early return here leaves both LoadHigh and LoadLow null, unlike the catch
                // path, which sets null-object placeholders.
                return;
            }

            try
            {
                // FirstOrDefault yields null when no measurable has this id, and that null is
                // passed on to SimpleMeasurableType.
                var loadHigh = test.Measurable.FirstOrDefault(m => m.Id == "capacity_utilization");
                var loadLow = test.Measurable.FirstOrDefault(m => m.Id == "capacity_utilization_lower");

                LoadHigh = new SimpleMeasurableType(loadHigh);
                LoadLow = new SimpleMeasurableType(loadLow);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Reached, for example, when test.Measurable is null, since FirstOrDefault throws
                // ArgumentNullException on a null source.
                LoadHigh = new NullMeasurableType();
                LoadLow = new NullMeasurableType();
            }
        }

        public IMeasurableType LoadHigh { get; set; }

        public IMeasurableType LoadLow { get; set; }
    }
}
