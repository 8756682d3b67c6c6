/*
 * Adds no members; it is a distinct subtype of StringParameter.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class PasswordParameter : StringParameter
    {
    }
}
