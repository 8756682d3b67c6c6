/*
 * HTTP method names that TriggerDeviceFeatureAsync compares, exactly and case-sensitively, with
 * Feature.RequestType.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public static class DeviceFeatureConstants
    {
        public static class RequestType
        {
            public const string GetRequest = "GET";
            public const string PostRequest = "POST";
        }
        
    }
}
