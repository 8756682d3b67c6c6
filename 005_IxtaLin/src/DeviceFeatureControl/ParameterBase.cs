/*
 * Common base for feature parameters; each subclass turns its current selection into the string
 * that RequestBuilder puts into the query.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public abstract class ParameterBase
    {
        public string ParameterName { get; set; }
        public string NiceName { get; set; }
        public string DefaultValue { get; set; }
        public abstract string GetParameterValue();
    }
}
