/*
 * Copies value, unit, limit and the limit-exceeded flag from the measurable. An unspecified Limit
 * becomes -666, and an unspecified LimitExceeded becomes false.
 */
using Telvonex.Aiv.Windows.Facades;



namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects {
	public class SimpleMeasurableType : BasicMeasurableType {
		

		public SimpleMeasurableType(MeasurableProperty measurable) {
			this.Value = measurable.Value;
			this.Unit = measurable.Unit;
			this.Limit = measurable.LimitSpecified ? measurable.Limit : -666;
			this.LimitExceeded = measurable.LimitExceededSpecified ? measurable.LimitExceeded : false;
		}


	}
}
