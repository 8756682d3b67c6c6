using System;
using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;

// ReSharper disable InconsistentNaming

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// The GotoPreset action is a type of action that makes the device move to a certain preset position.
    /// </summary>
    public class GotoPreset : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="GotoPreset"/>.
        /// </summary>
        /// <param name="name">Name of the action</param>
        /// <param name="channel">Target channel when action is triggered</param>
        /// <param name="presetName">The target preset name when action is triggered.</param>
        /// <param name="homeTimeout">The time to wait after trigger stops before going back to home (in milliseconds)</param>
        public GotoPreset(string name, int channel, string presetName, int homeTimeout) : base(id: null, name: name)
        {
            // Zero is accepted for both channel and homeTimeout; only negative values are refused.
            Parameter.Requires(channel >= 0, nameof (channel));
            Parameter.RequiresNotNullOrWhiteSpace(presetName, nameof (presetName));
            Parameter.Requires(homeTimeout >= 0, nameof (homeTimeout));

            Channel     = channel;
            PresetName  = presetName;
            HomeTimeout = homeTimeout;
        }

        /// <summary>
        /// Creates an instance of <see cref="GotoPreset"/> based on existing <paramref name="parameters"/>.
        /// </summary>
        internal GotoPreset(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));

            // Nothing is parsed here, so a non-numeric channel or home_timeout only throws when
            // Channel or HomeTimeout is read.
            SetValue("channel", parameters);
            SetValue("preset_name", parameters);
            SetValue("home_timeout", parameters);
        }

        /// <summary>
        /// Gets the target channel when the action is triggered
        /// </summary>
        public int Channel
        {
            // Reads parse on every call with the invariant culture, matching how the setter writes
            // the value.
            get => int.Parse(Parameters.Get("channel"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("channel", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the target preset name when the action is triggered
        /// </summary>
        public string PresetName
        {
            get => Parameters.Get("preset_name");
            private set => Parameters.Set("preset_name", value);
        }

        /// <summary>
        /// Gets the number of milliseconds to wait before going back to home when the trigger stops
        /// </summary>
        public int HomeTimeout
        {
            // The value is in milliseconds, so for example 30000 means thirty seconds before going
            // back to home.
            get => int.Parse(Parameters.Get("home_timeout"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("home_timeout", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.goto.preset";

        /// <inheritdoc />
        public override string TemplateType => TemplateId;
    }
}
