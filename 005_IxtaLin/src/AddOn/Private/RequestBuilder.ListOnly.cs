/*
 * Serializes a getInfo request for the given API version to JSON.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.AddOn.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        public string MakeListAllAddonsRequestData(Version apiVersion)
        {
            // ToString(2) keeps only major and minor, so a version of 1.0.3 is sent as "1.0".
            var requestData = new ListAllAddOnsRequestData
            {
                ApiVersion = apiVersion.ToString(2),
                Method = BranenorAddOnApi.MethodGetInfo
            };

            return JsonConvert.SerializeObject(requestData);
        }
    }
}
