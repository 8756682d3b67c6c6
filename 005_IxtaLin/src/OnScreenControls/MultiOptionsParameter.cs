/*
 * Lets the user pick one value from a set of options: ValueNiceNames maps each option value to its
 * display name, and SelectedValue holds the chosen value. GetValueNiceName and AddOrUpdateValue
 * read and write that map. GetJsonParameterValue turns SelectedValue into a "key":value fragment
 * with its own switch on JsonVariableFormat rather than ParameterBase's helper. A format whose
 * text fails to parse, or that has no case here, is logged and rejected with ArgumentException.
 */
namespace IxtaLin.OnScreenControls
{
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
    public class MultiOptionsParameter : ParameterBase
    {
        /// <summary>
        /// Keeps the given dictionary itself, not a copy, so later AddOrUpdateValue calls also
        /// change the caller's dictionary.
        /// </summary>
        public MultiOptionsParameter(IDictionary<string, string> valueNames)
        {
            ValueNiceNames = valueNames;
        }

        public string SelectedValue { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "This is how we want it.")]
        public IDictionary<string, string> ValueNiceNames { get; set; }

        public string GetValueNiceName(string value)
        {
            Parameter.RequiresNotNull(value);

            // A value missing from the map throws InvalidOperationException naming both the value
            // and ParameterName.
            if (ValueNiceNames.TryGetValue(value, out string niceName))
            {
                return niceName;
            }

            throw new InvalidOperationException(string.Format(
                CultureInfo.InvariantCulture,
                "Value [{0}] does not exist in parameter [{1}]",
                value,
                ParameterName));
        }

        public void AddOrUpdateValue(string value, string niceName)
        {
            Parameter.RequiresNotNull(value);
            Parameter.RequiresNotNull(niceName);

            // An existing value keeps its key and only gets the new nice name, so adding a
            // duplicate never throws.
            if (ValueNiceNames.ContainsKey(value))
            {
                ValueNiceNames[value] = niceName;
            }
            else
            {
                ValueNiceNames.Add(value, niceName);
            }
        }

        public override string GetParameterValue()
        {
            return SelectedValue;
        }

        public override string GetJsonParameterValue()
        {
            switch (JsonVariableFormat)
            {
                case JsonVariableFormat.String:
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, GetParameterValue());

                case JsonVariableFormat.Boolean:
                    // Written as the lower-case JSON literal "true"/"false".
                    if (bool.TryParse(GetParameterValue(), out bool boolResult))
                    {
                        // bool.TryParse ignores case, so "TRUE" or "False" still gives "key":true
                        // or "key":false.
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, boolResult ? "true" : "false");
                    }

                    break;

                case JsonVariableFormat.Integer:
                    // Parsed with the current culture; "42" gives "key":42, while "4.2" fails and
                    // reaches the throw below.
                    if (int.TryParse(GetParameterValue(), out int integerResult))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, integerResult);
                    }

                    break;

                case JsonVariableFormat.Fraction:
                    // Invariant-culture parse, so "1.5" reads the same under any machine culture.
                    if (double.TryParse(GetParameterValue(), NumberStyles.Float, CultureInfo.InvariantCulture, out double floatResult))
                    {
                        string str = floatResult.ToString(CultureInfo.InvariantCulture)
                            .Replace(",", ".", StringComparison.OrdinalIgnoreCase);

                        // A whole number gains ".0" so it reads as a fraction: "3" becomes
                        // "key":3.0, while "2.5" stays "key":2.5.
                        string value = str.Contains(".", StringComparison.OrdinalIgnoreCase) ? str : $"{str}.0";
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, value);
                    }

                    break;

                case JsonVariableFormat.Exponent:
                    string parameterValue = GetParameterValue();

                    // Passed on unquoted only when it contains "e+" or "e-" in any case, so
                    // "1.5E-3" gives "key":1.5E-3 and "15" fails.
                    if (parameterValue.Contains("e+", StringComparison.OrdinalIgnoreCase) ||
                        parameterValue.Contains("e-", StringComparison.OrdinalIgnoreCase))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, parameterValue);
                    }

                    break;

                case JsonVariableFormat.Unknown:
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, GetParameterValue());
            }

            // Parse failures and JsonVariableFormat.Null, which has no case here, end here.
            Log.Warn("Failed to get value for json multi option parameter");
            throw new ArgumentException("Failed to get json parameter value");
        }
    }
}
