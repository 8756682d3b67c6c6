using System.Collections.Specialized;

namespace IxtaLin.DeviceFeatureControl.Private
{
    /// <summary>
    /// Trigger target split into a path and query parameters.
    /// </summary>
    internal class TriggerFeatureRequestData
    {
        public string CgiPath { get; set; }

        public NameValueCollection Parameters { get; set; }
    }
}
