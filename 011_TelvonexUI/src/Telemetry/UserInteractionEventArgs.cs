/*
 * Carries one user-interaction telemetry record as event data: the name, source and type strings,
 * the kind of action, and an optional extra value, all fixed at construction.
 */
using System;

namespace Telvonex.UI.Telemetry
{
    public class UserInteractionEventArgs : EventArgs
    {
        #region Constructor
        /// <summary>
        /// extraValue may be left out and stays null. No argument is checked, so null strings go
        /// straight into the properties.
        /// </summary>
        public UserInteractionEventArgs(string telemetryName, string telemetrySource, string telemetryType, UIElementAction actionType, string extraValue = null)
        {
            TelemetryName = telemetryName;
            TelemetrySource = telemetrySource;
            TelemetryType = telemetryType;
            ActionType = actionType;
            ExtraValue = extraValue;
        }
        #endregion

        #region Public Properties
        public string TelemetryName { get; private set; }
        public string TelemetrySource { get; private set; }

        public string TelemetryType { get; private set; }

        public UIElementAction ActionType { get; private set; }

        public string ExtraValue { get; private set; }

        #endregion
    }
}
