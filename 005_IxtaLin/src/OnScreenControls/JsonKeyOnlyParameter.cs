/*
 * Yields the key alone: both methods use JsonKey, and the JSON form is just the quoted key with no
 * colon or value.
 */
namespace IxtaLin.OnScreenControls
{
    using System.Globalization;

    public class JsonKeyOnlyParameter : ParameterBase
    {
        public override string GetParameterValue()
        {
            return JsonKey;
        }

        public override string GetJsonParameterValue()
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", JsonKey);
        }
    }
}
