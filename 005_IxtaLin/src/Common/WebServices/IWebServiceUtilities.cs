namespace IxtaLin.Common.WebServices
{
    /// <summary>
    /// Turns a device into the WCF endpoint address that service calls are sent to.
    /// </summary>
    internal interface IWebServiceUtilities
    {
        /// <summary>
        /// Creates a WCF EndpointAddress from a <see cref="BranenorDevice"/>
        /// </summary>
        /// <param name="device">The device</param>
        System.ServiceModel.EndpointAddress CreateEndpoint(BranenorDevice device);
    }
}
