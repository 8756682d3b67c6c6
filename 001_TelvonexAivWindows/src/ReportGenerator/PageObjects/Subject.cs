/*
 * Builds a report view of a subject from up to two facade results, one per lighting condition,
 * "Normal" and "LowLight". The constructor files each supplied result's errors as issues under its
 * condition and hands its measurables to MeasuredProps. It records which conditions were present
 * in KnownConditions. Pass and tested queries then read these collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.ReportGenerator.PageObjects
{
    public abstract class Subject
    {
        /// <summary>
        /// An issue with this code marks a condition as not tested, rather than as failed.
        /// </summary>
        private const int DeviceOmittedErrorCode = 211;

        protected Subject(global::Telvonex.Aiv.Windows.Facades.Subject streamNormalTest, global::Telvonex.Aiv.Windows.Facades.Subject streamLowLightTest)
        {
            // Both condition lists must exist before CollectIssues runs, because it appends to
            // Issues["Normal"] and Issues["LowLight"] without checking for the keys.
            Issues = new Dictionary<string, List<Issue>>();
            Issues["Normal"] = new List<Issue>();
            Issues["LowLight"] = new List<Issue>();
            KnownConditions = new HashSet<string>();
            MeasuredProps = new MeasuredProperties();

            // A null argument skips that condition, so its list stays empty and it never enters
            // KnownConditions.
            CollectIssues(streamNormalTest, streamLowLightTest);
            CollectMeasurements(streamNormalTest, streamLowLightTest);
        }

        public string Id { get; set; }

        public Dictionary<string, List<Issue>> Issues { get; set; }

        public MeasuredProperties MeasuredProps { get; set; }

        public HashSet<string> KnownConditions { get; set; }

        public bool ConditionWasTested(string condition)
        {
            // KnownConditions only ever receives keys that the constructor pre-created, so the
            // indexer below cannot miss for a known condition.
            if (KnownConditions.Any(c => c == condition))
            {
                // For example, LowLight issues with codes 5 and 211 give false, and codes 5 and 7
                // give true.
                return Issues[condition].All(i => i.Code != DeviceOmittedErrorCode);
            }
            return false;
        }

        public bool TestPassed(string condition)
        {
            if (!ConditionWasTested(condition))
            {
                return false;
            }

            // For a tested condition this reduces to having no issues at all, so any recorded
            // error, whatever its code, fails it.
            return (Issues.Keys.FirstOrDefault(t => t.Equals(condition, StringComparison.InvariantCulture)) != null) && Issues[condition].Count == 0;
        }

        public bool HasIssues()
        {
            // Counts every issue, including device-omitted ones that mark a condition as untested.
            foreach (var k in Issues.Keys)
            {
                if (Issues[k].Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public IEnumerable<Issue> AllIssues()
        {
            // Flattens both condition lists into one new list, Normal and LowLight issues
            // together.
            return Issues.SelectMany(d => d.Value).ToList();
        }

        protected void CollectIssues(global::Telvonex.Aiv.Windows.Facades.Subject normalTest, global::Telvonex.Aiv.Windows.Facades.Subject lowLightTest)
        {
            if (normalTest != null)
            {
                KnownConditions.Add("Normal");
                // A null Error array is treated as empty, so the condition still counts as known
                // and has no issues.
                foreach (Facades.Error error in normalTest.Error ?? new Facades.Error[] { })
                {
                    Issues["Normal"].Add(new Issue(error));
                }
            }

            if (lowLightTest != null)
            {
                KnownConditions.Add("LowLight");
                foreach (Facades.Error error in lowLightTest.Error ?? new Facades.Error[] { })
                {
                    Issues["LowLight"].Add(new Issue(error));
                }
            }
        }

        protected void CollectMeasurements(global::Telvonex.Aiv.Windows.Facades.Subject normalTest, global::Telvonex.Aiv.Windows.Facades.Subject lowLightTest)
        {
            if (normalTest != null)
            {
                MeasuredProps.AddMeasurablesForCondition("Normal", normalTest);
            }

            if (lowLightTest != null)
            {
                MeasuredProps.AddMeasurablesForCondition("LowLight", lowLightTest);
            }
        }
    }
}
