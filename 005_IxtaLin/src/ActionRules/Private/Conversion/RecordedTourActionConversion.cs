/*
 * Handles the recorded tour action, whose V1 form carries as_long_as_active and whose V2 form does
 * not: the parameter is removed before converting to V2 and added back as 1 before converting to
 * V1. Its rule has only an unlimited template and no V1Parameter, so the base picks unlimited and
 * skips the template check.
 */
using System.Collections.Specialized;
using IxtaLin.ActionRules.Actions;

namespace IxtaLin.ActionRules.Private.Conversion
{
    internal class RecordedTourActionConversion : ActionConversion
    {
        public RecordedTourActionConversion(string v1Action,
                                            string? v2ActionUnlimited = null,
                                            string? v2ActionFixed = null,
                                            string? v1Parameter = null,
                                            string? v1ParameterFixedValue = null,
                                            string? v1ParameterUnlimitedValue = null,
                                            RemoveMode v2RemoveParameter = RemoveMode.Keep)
            : base(v1Action, v2ActionUnlimited, v2ActionFixed, v1Parameter,
                   v1ParameterFixedValue, v1ParameterUnlimitedValue, v2RemoveParameter)
        {
        }

        public override Action ToV1ActionFromV2(string template,
                                                string id,
                                                string name,
                                                NameValueCollection parameters)
        {
            parameters.Add("as_long_as_active", "1");
            return base.ToV1ActionFromV2(template, id, name, parameters);
        }

        public override Action ToV2ActionFromV1(string id, string name, NameValueCollection parameters)
        {
            // Removed before the base call, since the base copies the collection into the new
            // UnknownAction.
            parameters.Remove("as_long_as_active");

            return base.ToV2ActionFromV1(id, name, parameters);
        }

    }
}
