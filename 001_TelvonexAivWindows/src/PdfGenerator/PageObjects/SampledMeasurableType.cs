/*
 * Extends a simple measurable with a list of (x, y) points. The points come first from the Sample
 * entries as (Time, Value), then from parsing each List string.
 */
using Telvonex.Aiv.Windows.Facades;

using System;
using System.Collections.Generic;
using System.Linq;


namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects {

    

	public class SampledMeasurableType : SimpleMeasurableType {

		public SampledMeasurableType(MeasurableProperty measurable) : base(measurable) {

            this.Samples = measurable.Sample.Select(s => new Tuple<float, float>((float)s.Time, s.Value)).ToList();

            var values = measurable.List ?? new string[] { };
            foreach (var value in values) {
                // Each List string holds comma-separated "x:y" pairs, so "0.5:12,1:13.2" adds
                // (0.5, 12) and (1, 13.2). Parsing uses the invariant culture, so "." is the
                // decimal mark. An item without ":" throws IndexOutOfRangeException.
                var samples = value.Split(',').Select(sample => sample.Split(':'));
                foreach (var sampleData in samples) {
                    var x = float.Parse(sampleData[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    var y = float.Parse(sampleData[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    this.Samples.Add(new Tuple<float, float>(x, y));
                }

            }

		}

		public List<Tuple<float, float>> Samples { get; set; }

	}
}
