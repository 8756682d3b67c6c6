using System;
using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;

// ReSharper disable InconsistentNaming

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// The GuardTour action is a type of action that makes the device start or stop a certain 'guard tour' (cycle 
    /// through a series of presets).
    /// </summary>
    public class GuardTour : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="GuardTour"/>.
        /// </summary>
        /// <param name="name">Name of the action</param>
        /// <param name="tourId">The id of the guardtour to start / stop.</param>
        /// <param name="isRunningAsLongAsActive">Flag indicating that the guard tour should be running as clong as the trigger is active.</param>
        /// <param name="gotoHome">Flag indicating that the device should move to the home position when the guard tour is stopped.</param>
        /// <param name="channel">Target channel when action is triggered</param>
        public GuardTour(string name, string tourId, bool isRunningAsLongAsActive, bool gotoHome, int channel) : base(id: null, name: name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(tourId, nameof (tourId));
            // Zero passes despite the message; only negative channels are refused.
            Parameter.Requires(channel >= 0, "channel must be positive");

            TourId                = tourId;
            IsRunningAsLongAsActive = isRunningAsLongAsActive;
            GotoHome                  = gotoHome;
            Channel                 = channel;
        }

        /// <summary>
        /// Creates an instance of <see cref="GuardTour"/> based on existing <paramref name="parameters"/>.
        /// </summary>
        internal GuardTour(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));
            // Only the channel is checked as an integer, because it is the only value here that is
            // parsed as a number.
            ThrowIfNotInteger(parameters.Get("channel"));

            SetValue("tour_id", parameters);
            // The flags are copied as raw text; any value other than "1", missing ones included,
            // reads back as false.
            SetValue("as_long_as_active", parameters);
            SetValue("goto_home", parameters);
            SetValue("channel", parameters);
        }

        /// <summary>
        /// Gets the unique identifier of the Guard Tour to be controlled when the action is triggered.
        /// </summary>
        /// <para>To get a list of all the Guard Tours use <see cref="PtzGuardTours.ListAll"/>.</para>
        public string TourId
        {
            get => Parameters.Get("tour_id");
            private set => Parameters.Set("tour_id", value);
        }

        /// <summary>
        /// Gets whether the tour shall be running as long as the event that starts it is ongoing.
        /// </summary>
        public bool IsRunningAsLongAsActive
        {
            // Only the exact string "1" counts as true; "true" or " 1" read as false.
            get => Parameters.Get("as_long_as_active") == "1";
            // Always writes "1" or "0", so a value set here reads back unchanged.
            private set { if (value) Parameters.Set("as_long_as_active", "1"); else Parameters.Set("as_long_as_active", "0"); }
        }

        /// <summary>
        /// Gets whether to tilt the camera to the pre-positioned home position.
        /// </summary>
        /// <remarks>If false, it pauses at the last position</remarks>
        public bool GotoHome
        {
            get => Parameters.Get("goto_home") == "1";
            private set { if (value) Parameters.Set("goto_home", "1"); else Parameters.Set("goto_home", "0"); }
        }

        /// <summary>
        /// Gets the target channel when the action is triggered
        /// </summary>
        public int Channel
        {
            get => int.Parse(Parameters.Get("channel"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("channel", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.guardtour";

        /// <inheritdoc />
        public override string TemplateType => GuardTour.TemplateId;
    }
}
