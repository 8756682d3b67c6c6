/*
 * Holds a numeric choice as a double with bounds, step and a UnitType. GetParameterValue writes
 * SelectedValue as text by Unit, and GetJsonParameterValue parses that text again by
 * JsonVariableFormat to build a "key":value fragment. The two settings must agree, or the JSON
 * step throws.
 */
namespace IxtaLin.OnScreenControls
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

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
                    // The cast truncates toward zero: 2.9 gives "2" and -2.9 gives "-2".
                    return ((int)SelectedValue).ToString(CultureInfo.InvariantCulture);

                case UnitType.Fraction:
                    // Invariant text with no forced decimals: 2.5 gives "2.5", 3.0 gives "3".
                    return SelectedValue.ToString(CultureInfo.InvariantCulture);

                default:
                    // Any other unit throws here, and so does GetJsonParameterValue, which calls
                    // this.
                    throw new InvalidEnumArgumentException(Unit.ToString());
            }
        }

        public override string GetJsonParameterValue()
        {
            switch (JsonVariableFormat)
            {
                case JsonVariableFormat.String:
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, GetParameterValue());

                case JsonVariableFormat.Integer:
                    // With Unit Fraction, "2.5" fails this parse and ends at the throw below.
                    if (int.TryParse(GetParameterValue(), out int integerResult))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, integerResult);
                    }

                    break;

                case JsonVariableFormat.Fraction:
                    if (double.TryParse(GetParameterValue(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double floatResult))
                    {
                        string str = floatResult.ToString(CultureInfo.InvariantCulture)
                            .Replace(",", ".", StringComparison.OrdinalIgnoreCase);

                        // Adds ".0" to whole numbers, so Unit Integer with 3 gives "key":3.0.
                        string value = str.Contains(".", StringComparison.OrdinalIgnoreCase) ? str : $"{str}.0";
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, value);
                    }

                    break;

                case JsonVariableFormat.Exponent:
                    string parameterValue = GetParameterValue();

                    // Invariant doubles show an exponent only when very large or small, e.g.
                    // 1E+20, so a value such as 2.5 fails here.
                    if (parameterValue.Contains("e+", StringComparison.OrdinalIgnoreCase) ||
                        parameterValue.Contains("e-", StringComparison.OrdinalIgnoreCase))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, parameterValue);
                    }

                    break;

                case JsonVariableFormat.Unknown:
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, GetParameterValue());
            }

            // Parse failures and formats without a case, such as Null, end here.
            Telvonex.Core.Logging.Log.Warn("Failed to get value for json range parameter");
            throw new ArgumentException("Failed to get json parameter value");
        }
    }
}
