/*
 * Evaluates Test results against criteria. StressTestService uses EvaluateTestResults to judge
 * each part and EvaluateStressTest to derive the combined stress Test's measurables.
 */
using System.Collections.Generic;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.Logic
{
    public interface ITestEvaluationService
    {
        bool EvaluateTestResults(Test test, IReadOnlyList<AivTestCriterion> testCriterion);

        IReadOnlyList<MeasurableProperty> EvaluateStressTest(IReadOnlyList<Test> partTestList, int stressTestRuns);

        IReadOnlyList<Configuration> GetConsideration(AivDeviceSettings deviceSettings);

        void Reset();

        bool IsCriterionLimitMet(Test tests);
    }
}
