/*
 * Builds the parameter sets for the light control CGI: setting a level, switching off, and
 * checking state.
 */
using System.Collections.Specialized;
using System.Globalization;

namespace IxtaLin.LightControl.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        private const int OffLightLevel = 0;
        private const string Action = "action";
        private const string Check = "check";
        private const string DefaultLightSource = "1";
        /// <summary>
        /// The level is written with the invariant culture, so 75 becomes action=75 and -5 becomes
        /// action=-5 whatever the thread's culture. No range check is made.
        /// </summary>
        public NameValueCollection CreateSetLightLevelParameters(int lightLevel)
        {
            return new NameValueCollection
            {
                {Action, lightLevel.ToString(CultureInfo.InvariantCulture)}
            };
        }

        public NameValueCollection CreateSetNoLightParameters()
        {
            return CreateSetLightLevelParameters(OffLightLevel);
        }

        public NameValueCollection CreateCheckLightParameters()
        {
            return new NameValueCollection
            {
                { Check, DefaultLightSource }
            };
        }
    }
}
