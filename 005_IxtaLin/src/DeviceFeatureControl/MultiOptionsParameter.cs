/*
 * A parameter whose value is picked from a fixed set: ValueNiceNames maps each raw value to its
 * display name, and SelectedValue is the raw value that GetParameterValue hands to the request.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace IxtaLin.DeviceFeatureControl
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
    public class MultiOptionsParameter : ParameterBase
    {
        
        /// <summary>
        /// Keeps the given dictionary itself, not a copy, so changes made through AddOrUpdateValue
        /// are also seen through the caller's reference.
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

            string niceName;
            // A missing key ends in an InvalidOperationException naming both the value and
            // ParameterName, never in a null result.
            if (ValueNiceNames.TryGetValue(value, out niceName))
                return niceName;

            throw new System.InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                "Value [{0}] does not exist in parameter [{1}]", value, ParameterName));
        }

        public void AddOrUpdateValue(string value, string niceName)
        {
            Parameter.RequiresNotNull(value);
            Parameter.RequiresNotNull(niceName);

            // For an existing key the display name is replaced, and for a new key it is added, so
            // a repeated value never throws.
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
    }
}
