/*
 * Free-text parameter whose value is returned exactly as set, null included.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public class StringParameter : ParameterBase
    {
        public string SelectedValue { get; set; }

        public override string GetParameterValue()
        {
            return SelectedValue;
        }
    }
}
