/*
 * Lists one ActionConversion per V1 action template, each naming the V2 templates it maps to and,
 * where the choice depends on a parameter, which parameter and values decide it and when that
 * parameter is dropped or restored. ActionConversion.ToV2ActionFromV1 reads these fields to pick
 * the fixed or unlimited V2 template, and ToV1ActionFromV2 reverses the step. Three entries use
 * subclasses that also rename, add or drop parameters around the base conversion. The array is
 * built once by the static initializer and handed out by GetConversionRules.
 */
namespace IxtaLin.ActionRules.Private.Conversion
{
    /// <summary>
    /// Entries without a V1Parameter choose by template alone: GetV2TemplateFromV1 prefers the
    /// unlimited template, so ircutfilter, recording_group and recordedtour go to unlimited, while
    /// the HTTP and SMTP notification and audio clip entries, having only a fixed template, go to
    /// fixed, and on the way back no template check is made. For recording_group the V1 and V2
    /// strings are identical, so the template is unchanged. Going back, an unlimited ledcontrol
    /// regains duration forever, unlimited light, io.toggle and motiontracking regain their
    /// parameter as -1, and their fixed templates get nothing added.
    /// </summary>
    internal class ConversionRules
    {
        /// <summary>
        /// Worked cases: for guardtour, as_long_as_active 1 selects the unlimited template and
        /// anything else, including 0 or a missing value, selects fixed, because the unlimited
        /// value is tested first; AlwaysRemove drops the parameter and the reverse step adds 0 or 1
        /// back. For ledcontrol, duration forever selects unlimited and is removed, while duration
        /// 10 selects fixed and stays. For notification.tcp only the fixed value is set, so a
        /// period equal to the empty string selects fixed and is removed, and any other value, or
        /// no period at all, selects unlimited. goto.preset keeps home_timeout in both directions.
        /// </summary>
        private static readonly ActionConversion[] ActionConversions =
        {
            new ActionConversion(v1Action: "com.telvonex.action.goto.preset",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.goto.preset",
                                 v2ActionFixed: "com.telvonex.action.fixed.goto.preset",
                                 v1Parameter: "home_timeout",
                                 v1ParameterUnlimitedValue: "-1"),
            new ActionConversion(v1Action: "com.telvonex.action.guardtour",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.guardtour",
                                 v2ActionFixed: "com.telvonex.action.fixed.guardtour",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.ircutfilter",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.ircutfilter"),
            new ActionConversion(v1Action: "com.telvonex.action.ledcontrol",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.ledcontrol",
                                 v2ActionFixed: "com.telvonex.action.fixed.ledcontrol",
                                 v1Parameter: "duration",
                                 v1ParameterUnlimitedValue: "forever",
                                 v2RemoveParameter: RemoveMode.RemoveIfUnlimited),
            new ActionConversion(v1Action: "com.telvonex.action.light",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.light",
                                 v2ActionFixed: "com.telvonex.action.fixed.light",
                                 v1Parameter: "duration",
                                 v1ParameterUnlimitedValue: "-1",
                                 v2RemoveParameter: RemoveMode.RemoveIfUnlimited),
            new ActionConversion(v1Action: "com.telvonex.action.io.toggle",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.io.toggle",
                                 v2ActionFixed: "com.telvonex.action.fixed.io.toggle",
                                 v1Parameter: "duration",
                                 v1ParameterUnlimitedValue: "-1",
                                 v2RemoveParameter: RemoveMode.RemoveIfUnlimited),
            new ActionConversion(v1Action: "com.telvonex.action.notification.http",
                                 v2ActionFixed: "com.telvonex.action.fixed.notification.http"),
            new NotificationSmtpActionConversion(v1Action: "com.telvonex.action.notification.smtp",
                                                 v2ActionFixed: "com.telvonex.action.fixed.notification.smtp"),
            new ActionConversion(v1Action: "com.telvonex.action.notification.tcp",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.notification.tcp",
                                 v2ActionFixed: "com.telvonex.action.fixed.notification.tcp",
                                 v1Parameter: "period",
                                 v1ParameterFixedValue: "",
                                 v2RemoveParameter: RemoveMode.RemoveIfFixed),
            new ActionConversion(v1Action: "com.telvonex.action.play.audioclip",
                                 v2ActionFixed: "com.telvonex.action.fixed.play.audioclip"),
            new ActionConversion(v1Action: "com.telvonex.action.recording.local_storage",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.recording.storage",
                                 v2ActionFixed: "com.telvonex.action.fixed.recording.storage",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.unlimited.recording_group.storage",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.recording_group.storage"),
            new ActionConversion(v1Action: "com.telvonex.action.send_images.ftp",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_images.ftp",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_images.ftp",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.send_images.http",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_images.http",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_images.http",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.send_images.https",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_images.https",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_images.https",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new SendImagesSmtpActionConversion(v1Action: "com.telvonex.action.send_images.smtp",
                                               v2ActionUnlimited: "com.telvonex.action.unlimited.send_images.smtp",
                                               v2ActionFixed: "com.telvonex.action.fixed.send_images.smtp",
                                               v1Parameter: "as_long_as_active",
                                               v1ParameterFixedValue: "0",
                                               v1ParameterUnlimitedValue: "1",
                                               v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.send_images.networkshare",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_images.networkshare",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_images.networkshare",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.send_videoclip.http",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_videoclip.http",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_videoclip.http",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.send_videoclip.https",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_videoclip.https",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_videoclip.https",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.send_videoclip.networkshare",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.send_videoclip.networkshare",
                                 v2ActionFixed: "com.telvonex.action.fixed.send_videoclip.networkshare",
                                 v1Parameter: "as_long_as_active",
                                 v1ParameterFixedValue: "0",
                                 v1ParameterUnlimitedValue: "1",
                                 v2RemoveParameter: RemoveMode.AlwaysRemove),
            new ActionConversion(v1Action: "com.telvonex.action.motiontracking",
                                 v2ActionUnlimited: "com.telvonex.action.unlimited.motiontracking",
                                 v2ActionFixed: "com.telvonex.action.fixed.motiontracking",
                                 v1Parameter: "goto_home_timeout",
                                 v1ParameterUnlimitedValue: "-1",
                                 v2RemoveParameter: RemoveMode.RemoveIfUnlimited),
            new RecordedTourActionConversion(v1Action: "com.telvonex.action.recordedtour",
                                             v2ActionUnlimited: "com.telvonex.action.unlimited.recordedtour")
        };

        /// <summary>
        /// Gets the conversion rules for the V1/V2 conversion rules.
        /// </summary>
        /// <returns>An array of conversion rules.</returns>
        public static ActionConversion[] GetConversionRules()
        {
            // Returns the static array itself rather than a copy, so every caller shares it and
            // any element one caller replaces is seen by all later callers.
            return ActionConversions;
        }
    }
}
