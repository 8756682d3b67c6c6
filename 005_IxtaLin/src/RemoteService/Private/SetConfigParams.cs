/*
 * Wraps a single state string, given to the constructor, as a JSON object for Newtonsoft.Json.
 */
using IxtaLin.Common;
using IxtaLin.Common.Response;
using IxtaLin.PortManager.Private;
using Newtonsoft.Json.Linq;

namespace IxtaLin.RemoteService.Private {
    internal class SetConfigParams {
        public SetConfigParams(string state) {
            State = state;
        }

        /// <summary>
        /// Maps this property to the lowercase JSON key "state" instead of the C# property name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("state")]
        public string State { get; private set; }
    }
}
