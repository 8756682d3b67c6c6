/*
 * Formats the fixed JsonValue under JsonKey by ParameterBase's shared rules, which pick quoting or
 * number form from JsonVariableFormat.
 */
namespace IxtaLin.OnScreenControls
{
    public class JsonFixedParameter : ParameterBase
    {
        public override string GetParameterValue()
        {
            return JsonValue;
        }

        public override string GetJsonParameterValue()
        {
            return FormatJsonParameterValue(GetVariableJsonParameterValue());
        }
    }
}
