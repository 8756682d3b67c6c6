/*
 * A numeric parameter described by Min, Max and Step, whose SelectedValue is written out in the
 * form that Unit selects.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace IxtaLin.DeviceFeatureControl
{
    public class RangeParameter : ParameterBase
    {
        public double Min { get; set; }

        public double Max { get; set; }

        public double Step { get; set; }

        public double SelectedValue { get; set; }

        public UnitType Unit { get; set; }

        public override string GetParameterValue()
        {
            switch (Unit)
            {
                case UnitType.Integer:
                    // The cast truncates toward zero: 2.7 gives "2" and -2.7 gives "-2".
                    return ((int) SelectedValue).ToString(CultureInfo.InvariantCulture);
                case UnitType.Fraction:
                    // The invariant culture always uses '.', so 2.5 gives "2.5" whatever the
                    // machine's locale.
                    return SelectedValue.ToString(CultureInfo.InvariantCulture);
                default:
                    throw new InvalidEnumArgumentException(Unit.ToString());
            }
        }
    }
}
