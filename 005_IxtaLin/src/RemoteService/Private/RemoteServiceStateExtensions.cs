using Telvonex.Core.Logging;
using System.Globalization;

namespace IxtaLin.RemoteService.Private
{
    internal static class RemoteServiceStateExtensions
    {
        /// <summary>
        /// Gives the string the API expects for a state. Any value outside the three named ones is
        /// logged and then throws BranenorProtocolException.
        /// </summary>
        public static string ToValue(this RemoteServiceState value)
        {
            switch (value)
            {
                case RemoteServiceState.Enabled:
                    return "enabled";
                case RemoteServiceState.Disabled:
                    return "disabled";
                case RemoteServiceState.OneClick:
                    return "oneclick";
                default:
                    var message = string.Format(CultureInfo.InvariantCulture, "Invalid remote service state: {0}", value);
                    Log.Warn(message);
                    throw new BranenorProtocolException(message);
            }
        }
    }
}
