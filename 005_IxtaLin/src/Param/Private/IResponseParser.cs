/*
 * Turns the device's reply text back into results for each param operation. Both set parsers
 * receive the parameters that were sent alongside the reply, and the add-validation parser returns
 * a string.
 */
using System.Collections.Specialized;
using IxtaLin.Param.ParameterDefinitions;

namespace IxtaLin.Param.Private
{
    internal interface IResponseParser
    {
        NameValueCollection ParseGetParameterCommand(string result);

        void ParseSetParameterCommand(string result, NameValueCollection parameters);

        void TryParseSetParameterCommand(string result, NameValueCollection parameters);

        string ParseValidateAddParameterCommand(string result);

        void ParseValidateRemoveParameterCommand(string result);

        ParameterTree ParseGetListDefinitionsCommand(string result);
    }
}
