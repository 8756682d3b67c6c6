using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.ActionRules.Actions;
using static Telvonex.Core.Contracts.Asserter;

namespace IxtaLin.ActionRules.Private.Conversion
{
    /// <summary>
    /// Contains all the pertinent information required to support conversion between
    /// ActionRules v1 and v2.
    /// </summary>
    [SuppressMessage("ReSharper", "VirtualMemberNeverOverriden.Global", Justification = "The virtual members are supposed to be overridden.")]
    internal class ActionConversion
    {
        /// <summary>
        /// Every argument except the V1 template is optional, so one type covers actions with no V2
        /// counterpart of one kind, actions needing no parameter switch, and actions with both.
        /// </summary>
        public ActionConversion(string v1Action,
                                string? v2ActionUnlimited = null,
                                string? v2ActionFixed = null,
                                string? v1Parameter = null,
                                string? v1ParameterFixedValue = null,
                                string? v1ParameterUnlimitedValue = null,
                                RemoveMode v2RemoveParameter = RemoveMode.Keep)
        {
            V1Action = v1Action;
            V2ActionUnlimited = v2ActionUnlimited;
            V2ActionFixed = v2ActionFixed;
            V1Parameter = v1Parameter;
            V1ParameterFixedValue = v1ParameterFixedValue;
            V1ParameterUnlimitedValue = v1ParameterUnlimitedValue;
            V2RemoveParameter = v2RemoveParameter;
        }

        /// <summary>
        /// Gets the template for the V1 action.
        /// </summary>
        public string V1Action { get; private set; }

        /// <summary>
        /// Gets the template for the unlimited version of the V2 action, or
        /// <b>null</b> if there is no corresponding unlimited action.
        /// </summary>
        public string? V2ActionUnlimited { get; private set; }

        /// <summary>
        /// Gets the template for the fixed version of the V2 action, or
        /// <b>null</b> if there is no corresponding fixed action.
        /// </summary>
        public string? V2ActionFixed { get; private set; }

        /// <summary>
        /// Gets the parameter in V1 that must be changed in order to convert the V1
        /// action to the fixed or unlimited version of the V2 action, or <b>null</b>
        /// if no V1 parameter needs to be changed in order to support the conversion.
        /// </summary>
        public string? V1Parameter { get; private set; }

        /// <summary>
        /// Gets the value the parameter <see cref="V1Parameter"/> must have in order to support
        /// convertion of the V1 action to the fixed action in V2.
        /// </summary>
        public string? V1ParameterFixedValue { get; private set; }

        /// <summary>
        /// Gets the value the parameter <see cref="V1Parameter"/> must have in order to support
        /// convertion of the V1 action to the unlimited action in V2.
        /// </summary>
        public string? V1ParameterUnlimitedValue { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter <see cref="V1Parameter"/> should be
        /// removed during conversion of the V2 action to its corresponding V1 action.
        /// </summary>
        public RemoveMode V2RemoveParameter { get; private set; }

        /// <summary>
        /// Converts a V1 action to a V2 action.
        /// </summary>
        /// <param name="id">The <see cref="Action"/> identification.</param>
        /// <param name="name">The name - a.k.a. the description - of the action.</param>
        /// <param name="parameters">The <see cref="NameValueCollection"/> of parameters
        /// for the action.</param>
        /// <returns>An <see cref="Action"/>.</returns>
        public virtual IxtaLin.ActionRules.Actions.Action ToV2ActionFromV1(string id,
                                               string name,
                                               NameValueCollection parameters)
        {
            string template;
            // A V1 parameter decides between the fixed and unlimited V2 templates. Without one,
            // the choice comes from which templates exist.
            if (V1Parameter != null)
            {
                // The template must be chosen before the parameter is removed, because the choice
                // reads that parameter's value.
                template = GetV2TemplateFromV1(parameters);
                // Removal depends on the chosen template, for example with RemoveIfFixed only when
                // the fixed template was picked.
                RemoveV1Parameter(parameters, template);
            }
            else
            {
                template = GetV2TemplateFromV1();
            }

            Log.Debug("Changing template for action from {0} to {1}.", V1Action, template);
            // The result is always an UnknownAction keyed by the template string, so no typed
            // action class is needed for the converted action.
            return new UnknownAction(template, id, name, parameters);
        }

        /// <summary>
        /// Converts a V2 action to a V1 action.
        /// </summary>
        /// <param name="template">The template for the v2 action.</param>
        /// <param name="id">The <see cref="Action"/> identification.</param>
        /// <param name="name">The name - a.k.a. the description - of the action.</param>
        /// <param name="parameters">The <see cref="NameValueCollection"/> of parameters
        /// for the action.</param>
        /// <returns>An <see cref="Action"/>.</returns>
        public virtual IxtaLin.ActionRules.Actions.Action ToV1ActionFromV2(string template, string id,
                                               string name,
                                               NameValueCollection parameters)
        {
            // Actions without a switching parameter map any V2 template back to the single V1
            // template unchanged.
            if (V1Parameter != null)
            {
                // The parameter is only restored if the V1-to-V2 direction would have removed it
                // for this template. Otherwise it is still present in the parameters.
                if (template == V2ActionFixed)
                {
                    if (V2RemoveParameter == RemoveMode.RemoveIfFixed ||
                        V2RemoveParameter == RemoveMode.AlwaysRemove)
                    {
                        // NameValueCollection.Add appends to an existing key rather than replacing
                        // it. The removal rules are what keep the key absent at this point.
                        parameters.Add(V1Parameter, V1ParameterFixedValue);
                    }
                }
                else if (template == V2ActionUnlimited)
                {
                    if (V2RemoveParameter == RemoveMode.RemoveIfUnlimited ||
                        V2RemoveParameter == RemoveMode.AlwaysRemove)
                    {
                        parameters.Add(V1Parameter, V1ParameterUnlimitedValue);
                    }
                }
                else
                {
                    // A template that matches neither variant cannot be mapped back, because the
                    // value to restore would be unknown.
                    throw FailException("The template is neither V2ActionFixed nor V2ActionUnlimited.");
                }
            }

            Log.Debug("Changing template for action from {0} to {1}.", template, V1Action);
            return new UnknownAction(V1Action, id, name, parameters);
        }

        /// <summary>
        /// Gets the target V2 template from the V1 action model.
        /// </summary>
        /// <remarks>The method prioritizes the unlimited action.</remarks>
        /// <returns>The target template.</returns>
        private string GetV2TemplateFromV1()
        {
            string template;
            // When both templates exist and no parameter decides, unlimited wins. For example,
            // ircutfilter always maps to its unlimited template.
            if (V2ActionUnlimited != null)
            {
                template = V2ActionUnlimited;
            }
            else if (V2ActionFixed != null)
            {
                template = V2ActionFixed;
            }
            else
            {
                // An entry with neither V2 template cannot be converted in this direction at all.
                throw FailException("Neither V2ActionUnlimited nor V2ActionFixed is specified.");
            }

            return template;
        }

        /// <summary>
        /// Gets the target V2 template from the V1 action and its parameters.
        /// </summary>
        private string GetV2TemplateFromV1(NameValueCollection parameters)
        {
            string template;
            // The parameter value may be null when the key is missing. Null never equals a
            // configured value, so it falls through to the other template.
            string parameter = parameters[V1Parameter];

            // Only one of the two values needs configuring. Any value other than the configured
            // one selects the other template. For example, home_timeout "-1" selects unlimited,
            // and "30" selects fixed.
            if (V1ParameterUnlimitedValue != null)
            {
                // The chosen template can be null if the entry lacks that variant. The caller does
                // not check for this.
                template = (V1ParameterUnlimitedValue == parameter) ? V2ActionUnlimited : V2ActionFixed;
            }
            else if (V1ParameterFixedValue != null)
            {
                template = (V1ParameterFixedValue == parameter) ? V2ActionFixed : V2ActionUnlimited;
            }
            else
            {
                throw FailException("Neither V1ParameterUnlimitedValue nor " +
                                    "V1ParameterFixedValue is specified.");
            }

            return template;
        }

        /// <summary>
        /// Drops the V1 switching parameter once its information is encoded in the V2 template
        /// choice.
        /// </summary>
        private void RemoveV1Parameter(NameValueCollection parameters, string v2Template)
        {
            // The guarded cases must precede the bare RemoveIfFixed and RemoveIfUnlimited labels.
            // Those catch the non-matching template and keep the parameter.
            switch (V2RemoveParameter)
            {
                case RemoveMode.AlwaysRemove:
                    parameters.Remove(V1Parameter);
                    break;
                case RemoveMode.RemoveIfFixed when v2Template == V2ActionFixed:
                    parameters.Remove(V1Parameter);
                    break;
                case RemoveMode.RemoveIfUnlimited when v2Template == V2ActionUnlimited:
                    parameters.Remove(V1Parameter);
                    break;
                case RemoveMode.RemoveIfFixed:
                case RemoveMode.RemoveIfUnlimited:
                    break;
                case RemoveMode.Keep:
                    // Do nothing.
                    break;
                // Reached only for enum values outside the defined members.
                default:
                    throw FailException("{0} is an unknown RemoveMode.", V2RemoveParameter);
            }
        }
    }
}
