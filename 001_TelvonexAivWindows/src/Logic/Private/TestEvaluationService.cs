using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    /// <summary>
    /// Judges a recorded test against the configured criteria: a criterion names a measurable by
    /// Id and the comparison its value must meet; a value that doesn't meet it is marked as over
    /// its limit.
    /// </summary>
    internal class TestEvaluationService : ITestEvaluationService
    {
        private const string CapacityUtilization = "capacity_utilization";
        private const string CapacityUtilizationLower = "capacity_utilization_lower";
        private const string ConsiderationType = "Consideration";

        public bool EvaluateTestResults(Test test, IReadOnlyList<AivTestCriterion> testCriterion)
        {
            var passed = true;
            var criteria = testCriterion ?? Array.Empty<AivTestCriterion>();

            foreach (var subject in test.Subjects ?? Array.Empty<Subject>())
            {
                if (subject.Error?.Length > 0)
                {
                    passed = false;
                }

                foreach (var measurable in subject.Measurable ?? Array.Empty<MeasurableProperty>())
                {
                    foreach (var criterion in criteria.Where(c => c.Id == measurable.Id))
                    {
                        measurable.Limit = (float)criterion.Value;
                        measurable.LimitSpecified = true;
                        measurable.LimitExceeded = !IsMet(measurable.Value, criterion);
                        measurable.LimitExceededSpecified = true;

                        if (measurable.LimitExceeded)
                        {
                            passed = false;
                        }
                    }
                }
            }

            return passed;
        }

        /// <summary>
        /// True when the test holds a subject with an error or a measurable over its limit.
        /// </summary>
        public bool IsCriterionLimitMet(Test tests)
        {
            return (tests.Subjects ?? Array.Empty<Subject>()).Any(subject =>
                subject.Error?.Length > 0 || (subject.Measurable ?? Array.Empty<MeasurableProperty>()).Any(m => m.LimitExceeded));
        }

        /// <summary>
        /// Part n of the stress test records the streams n + 2 times over. If the first k parts
        /// passed, the system carried k + 1 times the normal load, so the normal load uses at most
        /// 100 / (k + 1) percent of its capacity; a part that then failed bounds it below by
        /// 100 / (k + 2) percent.
        /// </summary>
        public IReadOnlyList<MeasurableProperty> EvaluateStressTest(IReadOnlyList<Test> partTestList, int stressTestRuns)
        {
            var passedParts = partTestList.TakeWhile(t => t.Result == TestResult.Passed).Count();
            var upper = 100f / (passedParts + 1);
            var lower = passedParts < stressTestRuns ? 100f / (passedParts + 2) : 0f;

            return new[]
            {
                new MeasurableProperty { Id = CapacityUtilization, Type = ObservationType.Result, Value = (float)Math.Round(upper), Unit = "%" },
                new MeasurableProperty { Id = CapacityUtilizationLower, Type = ObservationType.Result, Value = (float)Math.Round(lower), Unit = "%" },
            };
        }

        /// <summary>
        /// A consideration for each of the firmware, default router, DNS and NTP server that the
        /// device has not set.
        /// </summary>
        public IReadOnlyList<Configuration> GetConsideration(AivDeviceSettings deviceSettings)
        {
            var considerations = new List<Configuration>();
            var camera = string.IsNullOrWhiteSpace(deviceSettings.Hostname) ? deviceSettings.IpAddress : deviceSettings.Hostname;

            void Add(string key, string value, string text)
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    considerations.Add(new Configuration
                    {
                        Type = ConsiderationType,
                        Id = deviceSettings.SerialNumber + ":" + key,
                        Info = new[]
                        {
                            new InformativeProperty { Name = "camera", Value = camera },
                            new InformativeProperty { Name = "consideration", Value = text },
                        },
                    });
                }
            }

            Add("Firmware", deviceSettings.Firmware, "The firmware version of the device is unknown.");
            Add("DefaultRouter", deviceSettings.DefaultRouter, "The device has no default router.");
            Add("DnsServer", deviceSettings.DnsServer, "The device has no DNS server.");
            Add("NtpServer", deviceSettings.NtpServer, "The device has no NTP server; its recordings' time may drift.");
            return considerations;
        }

        /// <summary>
        /// Each evaluation stands alone, so a new run has nothing to clear.
        /// </summary>
        public void Reset()
        {
        }

        private static bool IsMet(float value, AivTestCriterion criterion)
        {
            switch (criterion.Type)
            {
                case CriterionType.LessThan:
                    return value < criterion.Value;
                case CriterionType.GreaterThan:
                    return value > criterion.Value;
                case CriterionType.Equal:
                    return Math.Abs(value - criterion.Value) < 1e-6;
                case CriterionType.NotEqual:
                    return Math.Abs(value - criterion.Value) >= 1e-6;
                default:
                    throw new ArgumentOutOfRangeException(nameof(criterion), criterion.Type.ToString());
            }
        }
    }
}
