using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.RecordingEngineAmp
{
    /// <summary>
    /// One measure of a recording: its samples over the run (whole seconds since the start) and
    /// the value the report gives for it.
    /// </summary>
    internal class Measure
    {
        private readonly List<KeyValuePair<int, float>> samples = new List<KeyValuePair<int, float>>();

        public Measure(string id, string unit)
        {
            Id = id;
            Unit = unit;
        }

        public string Id { get; }

        public string Unit { get; }

        public float Average => samples.Count == 0 ? 0 : samples.Average(s => s.Value);

        public float Maximum => samples.Count == 0 ? 0 : samples.Max(s => s.Value);

        public void Add(int second, float value)
        {
            samples.Add(new KeyValuePair<int, float>(second, value));
        }

        /// <summary>
        /// The report's form: the value and the samples packed as one list item "t:v,t:v".
        /// </summary>
        public MeasurableProperty ToMeasurable(float value)
        {
            return new MeasurableProperty
            {
                Id = Id,
                Type = ObservationType.Sample,
                Value = value,
                Unit = Unit,
                List = samples.Count == 0
                    ? null
                    : new[] { string.Join(",", samples.Select(s => s.Key.ToString(CultureInfo.InvariantCulture) + ":" + s.Value.ToString("0.###", CultureInfo.InvariantCulture))) },
            };
        }
    }
}
