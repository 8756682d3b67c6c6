/*
 * Writes JsonValue unquoted after JsonKey, so the stored text must already be valid JSON:
 * JsonValue "[1,2]" gives "key":[1,2].
 */
namespace IxtaLin.OnScreenControls
{
    using System.Globalization;

    public class JsonCoordinateParameter : ParameterBase
    {
        public override string GetParameterValue()
        {
            return JsonValue;
        }

        public override string GetJsonParameterValue()
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", JsonKey, GetParameterValue());
        }
    }
}
