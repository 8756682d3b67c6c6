/*
 * Base for report subjects, built from two test streams. The constructor creates empty issue lists
 * for "Normal" and "LowLight". It then marks each non-null stream as a known condition, stores
 * that stream's errors as issues, and passes its measurables to MeasuredProps. A condition counts
 * as tested when it is known and none of its issues carries DeviceOmittedErrorCode.
 */
using Telvonex.Aiv.Windows.Facades;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects {
	public abstract class Subject {

		private const int DeviceOmittedErrorCode = 211;

		protected Subject(Facades.Subject streamNormalTest, Facades.Subject streamLowLightTest) {
			this.Issues = new Dictionary<String, List<Issue>>();
			this.Issues["Normal"] = new List<Issue>();
			this.Issues["LowLight"] = new List<Issue>();
			this.KnownConditions = new HashSet<String>();
			this.MeasuredProps = new MeasuredProperties();
			this.CollectIssues(streamNormalTest, streamLowLightTest);
			this.CollectMeasurements(streamNormalTest, streamLowLightTest);
		}

		public string Id { get; set; }
		public Dictionary<String, List<Issue>> Issues { get; set; }

		public MeasuredProperties MeasuredProps { get; set; }

		public HashSet<String> KnownConditions { get; set; }

		public bool ConditionWasTested(string condition) {
			if (this.KnownConditions.Any(c => c == condition)) {
				return this.Issues[condition].All(i => i.Code != DeviceOmittedErrorCode);
			}
			return false;

		}

		/// <summary>
		/// Names other than "Normal" and "LowLight" are never known, so they return false here
		/// before the Issues lookup, which would throw KeyNotFoundException. A tested condition
		/// passes only with zero issues.
		/// </summary>
		public Boolean TestPassed(string condition) {
			if (!ConditionWasTested(condition)) {
				return false;
			}
			var condKey = this.Issues.Keys.FirstOrDefault(t => t.Equals(condition, StringComparison.InvariantCulture));

			return condKey != null && this.Issues[condition].Count == 0;
		}

		/// <summary>
		/// This counts issues under both conditions, including those carrying
		/// DeviceOmittedErrorCode.
		/// </summary>
		public Boolean HasIssues() {
			foreach (var key in Issues.Keys) {
				if (Issues[key].Count > 0) {
					return true;
				}
			}
			return false;
		}

		public IEnumerable<Issue> AllIssues()
        {
            // ToList makes a copy, so issues added later are not included.
            return Issues.SelectMany(d => d.Value).ToList();
        }

		protected void CollectIssues(Facades.Subject normalTest, Facades.Subject lowLightTest) {
			if (normalTest != null) {
				this.KnownConditions.Add("Normal");
				// A null Error array counts as empty. The condition is still known, so a stream
				// with no errors passes.
				foreach (var error in normalTest.Error ?? new Error[] { }) {
					this.Issues["Normal"].Add(new Issue(error));
				}
			}

			if (lowLightTest != null) {
				this.KnownConditions.Add("LowLight");
				foreach (var error in lowLightTest.Error ?? new Error[] { }) {
					this.Issues["LowLight"].Add(new Issue(error));
				}
			}
		}

		protected void CollectMeasurements(Facades.Subject normalTest, Facades.Subject lowLightTest) {
			if (normalTest != null) {
                MeasuredProps.AddMeasurablesForCondition("Normal", normalTest); 
			}

			if (lowLightTest != null) {
                MeasuredProps.AddMeasurablesForCondition("LowLight", lowLightTest);
			}


		}
	}
}
