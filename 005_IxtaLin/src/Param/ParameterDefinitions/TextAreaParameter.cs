/*
 * StringParameter subtype with no extra members, kept as its own type.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class TextAreaParameter : StringParameter
    {
    }
}
