/*
 * Writes JsonValue under JsonKey through ParameterBase's format helpers, as JsonFixedParameter
 * does, and also carries the ToggleStateDefinition given to the constructor, which has no setter.
 */
namespace IxtaLin.OnScreenControls
{
    public class JsonToggleStateParameter : ParameterBase
    {
        public JsonToggleStateParameter(ToggleStateDefinition toggleStateDefinition)
        {
            ToggleStateDefinition = toggleStateDefinition;
        }

        public ToggleStateDefinition ToggleStateDefinition { get; }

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
