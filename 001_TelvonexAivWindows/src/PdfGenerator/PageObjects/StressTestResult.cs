/*
 * Adds the high and low capacity-utilization measurements of a stress test on top of the base test
 * result.
 */
using System;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class StressTestResult : TestResult
    {
        public StressTestResult(Test test)
            : base(test)
        {
            // With a null test both loads stay null, not null objects.
            if (test == null)
            {
                Log.Debug("Inparameter test is null");
                return;
            }

            // A missing id gives null from FirstOrDefault, which is passed to SimpleMeasurableType
            // as is. Any non-fatal error, such as a null Measurable array, sets both loads to
            // NullMeasurableType.
            try
            {
                var measurableHigh = test.Measurable.FirstOrDefault(m => m.Id == "capacity_utilization");
                var measurableLow = test.Measurable.FirstOrDefault(m => m.Id == "capacity_utilization_lower");

                this.LoadHigh = new SimpleMeasurableType(measurableHigh);
                this.LoadLow = new SimpleMeasurableType(measurableLow);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                this.LoadHigh = new NullMeasurableType();
                this.LoadLow = new NullMeasurableType();
            }
        }

        public IMeasurableType LoadHigh { get; set; }

        public IMeasurableType LoadLow { get; set; }
    }
}
