namespace IxtaLin.OnScreenControls
{
    using System.Globalization;

    /// <summary>
    /// The selected text is inserted with its quotes and backslashes escaped.
    /// </summary>
    public class StringParameter : ParameterBase
    {
        public string SelectedValue { get; set; }

        public override string GetParameterValue()
        {
            return SelectedValue;
        }

        public override string GetJsonParameterValue()
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, EscapeJsonString(GetParameterValue()));
        }
    }
}
