/*
 * Maps between the action service's configuration contracts and the typed Action classes. ToAction
 * and ToActions pick a concrete Action subclass from the template token, passing the flattened
 * parameters along. ToNewActionConfiguration and ToParameters go the other way, flattening an
 * action and its recipient back into one parameter array. ConvertAction swaps an action between
 * its V1 and V2 templates, using the shared conversion rules and the templates a target device
 * offers.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.ActionRules.Actions;
    using IxtaLin.ActionRules.Actions.V1;
    using IxtaLin.ActionRules.Actions.V2;
    using IxtaLin.ActionRules.Private.Conversion;
    using IxtaLin.ActionRules.Recipients;
    using IxtaLin.ActionRules.Services.ActionService;
    using Action = IxtaLin.ActionRules.Actions.Action;

    internal static class ActionConverter
    {
        /// <summary>
        /// Returns a converted action when the target device lacks the action's own generation but
        /// offers the other one; otherwise it returns the input unchanged, possibly with a warning.
        /// </summary>
        public static Action ConvertAction(Action action, IList<string> targetTemplates)
        {
            Parameter.RequiresNotNull(action);
            Parameter.RequiresNotNull(targetTemplates);

            var template = action.TemplateType;
            // Only the first rule naming the template in any of its three slots is used, so a
            // template listed in several rules converts by the earliest one.
            var conversion = ConversionRules.GetConversionRules().FirstOrDefault(
                c => c.V1Action == template || c.V2ActionFixed == template || c.V2ActionUnlimited == template);
            if (conversion == null)
            {
                Log.Warn("{0} is an unknown action template and can not be converted.", template);
                return action;
            }

            // A template that matched only a V2 slot counts as V2. V2 support means the target
            // lists either the fixed or the unlimited V2 template of that rule.
            var actionIsV1 = conversion.V1Action == template;
            var targetSupportsV1 = targetTemplates.Contains(conversion.V1Action);
            var targetSupportsV2 = targetTemplates.Any(c => c == conversion.V2ActionUnlimited || c == conversion.V2ActionFixed);

            // V1 to V2 is tried first, so a V1 action goes to V2 even when the target also lists
            // the V1 template. Example: the action uses the rule's V1 template and the target
            // lists only its V2 fixed template, so the result is a V2 action with the same id,
            // name and parameters.
            if (actionIsV1 && targetSupportsV2)
            {
                return conversion.ToV2ActionFromV1(action.Id, action.Name, action.Parameters);
            }

            // The V2 template is passed along because the rule has two V2 variants, and the
            // conversion needs to know which one it starts from.
            if (!actionIsV1 && targetSupportsV1)
            {
                return conversion.ToV1ActionFromV2(action.TemplateType, action.Id, action.Name, action.Parameters);
            }

            // When the target lists both generations, or only the action's own generation, no
            // conversion happens. Only the case of no support at all is logged, and the action is
            // still returned.
            if (!targetSupportsV1 && !targetSupportsV2)
            {
                Log.Warn("{0} is not supported on the target device.", template);
            }

            return action;
        }

        /// <summary>
        /// Chooses the concrete Action subclass by an exact, case-sensitive match on the template
        /// token. Each branch receives the configuration id, name and the parameters flattened into
        /// a NameValueCollection.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Simple converter class")]
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Simple converter class")]
        internal static Action ToAction(ActionConfiguration action)
        {
            Parameter.RequiresNotNull(action);

            // A missing parameter block always yields an UnknownAction with an empty collection,
            // even when the token is one the switch knows.
            if (action.Parameters == null)
            {
                return new UnknownAction(
                    action.TemplateToken,
                    action.ConfigurationID,
                    action.Name,
                    new NameValueCollection());
            }

            var parameters = ToNameValueCollection(action.Parameters);

            switch (action.TemplateToken)
            {
                case "com.telvonex.action.goto.preset":
                    return new GotoPreset(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.guardtour":
                    return new GuardTour(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.ircutfilter":
                    return new IRCutFilter(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.ledcontrol":
                    return new LedControl(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.ledcontrol":
                    return new LedControlFixed(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.unlimited.ledcontrol":
                    return new LedControlUnlimited(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.notification.http":
                    // Notification, SendImages and SendVideoClip build their recipient from the
                    // same collection as the action. Each recipient type copies only the keys it
                    // reads.
                    return new Notification(action.ConfigurationID, action.Name, new Http(parameters), parameters);
                case "com.telvonex.action.notification.smtp":
                    return new Notification(action.ConfigurationID, action.Name, new Smtp(parameters), parameters);
                case "com.telvonex.action.notification.tcp":
                    return new Notification(action.ConfigurationID, action.Name, new Tcp(parameters), parameters);
                case "com.telvonex.action.play.audioclip":
                    return new PlayAudioClip(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.play.audioclip":
                    return new PlayAudioClipFixed(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.stop.audioclip":
                    return new StopAudioClipFixed(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.recording.local_storage":
                    return new RecordToLocalStorage(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.unlimited.recording_group.storage":
                    return new RecordWithRecordingGroup(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.recording.storage":
                    return new RecordToLocalStorageFixed(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.unlimited.recording.storage":
                    return new RecordToLocalStorageUnlimited(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.send_images.ftp":
                    return new SendImages(action.ConfigurationID, action.Name, new Ftp(parameters), parameters);
                case "com.telvonex.action.send_images.http":
                    return new SendImages(action.ConfigurationID, action.Name, new Http(parameters), parameters);
                case "com.telvonex.action.send_images.https":
                    return new SendImages(action.ConfigurationID, action.Name, new Https(parameters), parameters);
                case "com.telvonex.action.send_images.smtp":
                    return new SendImages(action.ConfigurationID, action.Name, new Smtp(parameters), parameters);
                case "com.telvonex.action.send_videoclip.http":
                    return new SendVideoClip(action.ConfigurationID, action.Name, new Http(parameters), parameters);
                case "com.telvonex.action.send_videoclip.https":
                    return new SendVideoClip(action.ConfigurationID, action.Name, new Https(parameters), parameters);
                case "com.telvonex.action.io.toggle":
                    return new ToggleIO(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.io.toggle":
                    return new ToggleIOFixed(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.unlimited.io.toggle":
                    return new ToggleIOUnlimited(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.light":
                    return new LightFixed(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.unlimited.light":
                    return new LightUnlimited(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.send_images.smtp":
                    return new SendImagesFixed(action.ConfigurationID, action.Name, new SmtpExtended(parameters), parameters);
                case "com.telvonex.action.unlimited.set_overlay":
                    return new SetOverlayUnlimited(action.ConfigurationID, action.Name, parameters);
                case "com.telvonex.action.fixed.set_overlay":
                    return new SetOverlayFixed(action.ConfigurationID, action.Name, parameters);
                // Unrecognised tokens keep their parameters inside an UnknownAction, so the
                // configuration survives instead of being dropped.
                default:
                    Log.Info("Unknown template token: " + action.TemplateToken);
                    return new UnknownAction(action.TemplateToken, action.ConfigurationID, action.Name, parameters);
            }
        }

        /// <summary>
        /// Converts eagerly and keeps the input order; each element is checked by ToAction.
        /// </summary>
        internal static IList<Action> ToActions(IEnumerable<ActionConfiguration> actions)
        {
            Parameter.RequiresNotNull(actions, nameof(actions));

            return actions.Select(ToAction).ToList();
        }

        /// <summary>
        /// Inverse of ToAction for new actions. No configuration id is set, and the template type
        /// becomes the token.
        /// </summary>
        internal static NewActionConfiguration ToNewActionConfiguration(Action action)
        {
            Parameter.RequiresNotNull(action, nameof(action));

            return new NewActionConfiguration
            {
                Name = action.Name,
                TemplateToken = action.TemplateType,
                Parameters = ToParameters(action)
            };
        }

        /// <summary>
        /// Action parameters come first, followed by recipient parameters; an action without a
        /// recipient contributes only its own. A name in both sets appears twice in the array.
        /// Example: action {a=1} and recipient {address=x} give [a=1, address=x].
        /// </summary>
        internal static ActionParameters ToParameters(Action action)
        {
            var recipientParameters = action.Recipient == null
                ? new ActionParameter[0]
                : ToParameterArray(action.Recipient.Parameters);

            return new ActionParameters
            {
                Parameter = ToParameterArray(action.Parameters).Concat(recipientParameters).ToArray()
            };
        }

        /// <summary>
        /// Set replaces earlier values, so when a name occurs twice the last one wins. Callers must
        /// pass a non-null Parameter array; ToAction checks action.Parameters for null before
        /// calling this.
        /// </summary>
        internal static NameValueCollection ToNameValueCollection(ActionParameters parameters)
        {
            var result = new NameValueCollection();
            foreach (var parameter in parameters.Parameter)
            {
                result.Set(parameter.Name, parameter.Value);
            }

            return result;
        }

        /// <summary>
        /// Emits one entry per key. Get joins multiple values stored under one key with commas, so
        /// Add("a","1") and then Add("a","2") yield a single parameter a="1,2".
        /// </summary>
        private static ActionParameter[] ToParameterArray(NameValueCollection parameters)
        {
            return parameters.AllKeys.Select(key => new ActionParameter { Name = key, Value = parameters.Get(key) }).ToArray();
        }
    }
}
