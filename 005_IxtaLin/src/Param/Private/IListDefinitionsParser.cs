/*
 * Turns an XML string into a ParameterTree through a single parse method.
 */
using IxtaLin.Param.ParameterDefinitions;

namespace IxtaLin.Param.Private
{
    internal interface IListDefinitionsParser
    {
        ParameterTree Parse(string xml);
    }
}
