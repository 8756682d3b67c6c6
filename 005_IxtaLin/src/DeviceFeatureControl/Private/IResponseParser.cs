/*
 * Contract for turning raw device reply text into language data, feature groups or a trigger
 * result.
 */
namespace IxtaLin.DeviceFeatureControl.Private
{
    using System.Collections.Generic;

    internal interface IResponseParser
    {
        FeatureConnectResponse ParseLanguagesResponse(string response);

        IList<FeatureGroup> ParseFeaturesResponse(string response);

        FeatureResponse ParseDeviceFeatureResponse(string response);
    }
}
