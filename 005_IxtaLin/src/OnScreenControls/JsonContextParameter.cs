/*
 * Supplies a new random GUID as a quoted JSON string under JsonKey.
 */
namespace IxtaLin.OnScreenControls
{
    using System;
    using System.Globalization;

    public class JsonContextParameter : ParameterBase
    {
        public override string GetParameterValue()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Calls GetParameterValue again, so its GUID differs from any earlier call.
        /// </summary>
        public override string GetJsonParameterValue()
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, GetParameterValue());
        }
    }
}
