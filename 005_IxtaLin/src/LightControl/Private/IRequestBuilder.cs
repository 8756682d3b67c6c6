using System.Collections.Specialized;

namespace IxtaLin.LightControl.Private
{
    /// <summary>
    /// Builds query parameters for the light control CGI calls.
    /// </summary>
    internal interface IRequestBuilder
    {
        /// <summary>
        /// Build set light level call
        /// </summary>
        /// <param name="lightLevel"></param>
        /// <returns>NameValueCollection</returns>
        NameValueCollection CreateSetLightLevelParameters(int lightLevel);

        /// <summary>
        /// Build set no light call
        /// </summary>
        /// <returns>NameValueCollection</returns>
        NameValueCollection CreateSetNoLightParameters();

        /// <summary>
        /// Build check light call
        /// </summary>
        /// <returns>NameValueCollection</returns>
        NameValueCollection CreateCheckLightParameters();
    }
}
