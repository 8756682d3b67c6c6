/*
 * Parameter definition with a text value and an optional maximum length.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class StringParameter : Parameter
    {
        public string Value { get; set; }

        public int? MaxLength { get; set; }
    }
}
