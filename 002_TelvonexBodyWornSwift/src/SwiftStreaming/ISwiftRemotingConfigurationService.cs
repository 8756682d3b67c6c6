namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    /// <summary>
    /// Interface for Swift remoting config service.
    /// </summary>
    public interface ISwiftRemotingConfigurationService
    {
        /// <summary>
        /// Get Swift remoting binding configuration.
        /// </summary>
        SwiftServerBindingConfiguration BindingConfiguration { get; }

        /// <summary>
        /// Get Swift proxy configuration.
        /// </summary>
        SwiftProxyConfiguration ProxyConfiguration { get; }

        /// <summary>
        /// Get Friendly server name.
        /// </summary>
        string ServerFriendlyName { get; }
    }
}
