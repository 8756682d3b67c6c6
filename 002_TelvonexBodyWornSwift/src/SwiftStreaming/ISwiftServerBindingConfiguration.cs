namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    /// <summary>
    /// Interface for Swift server binding configuration.
    /// </summary>
    public interface ISwiftServerBindingConfiguration
    {
        /// <summary>
        /// Gets or sets the local HTTP port for the server.
        /// </summary>      
        int LocalHttpPort { get; set; }

        /// <summary>
        /// Gets or sets the TCP port for the server.
        /// </summary>
        int TcpPort { get; set; }        

        /// <summary>
        /// Gets or sets the port where the Telvonex Camera Service shall be listening to for Web Api communication (non media).
        /// </summary>
        int RalnonoApiWebServerPort { get; set; }

        /// <summary>
        /// Gets or sets the port where the proxy server shall be listening to.
        /// </summary>
        int LocalProxyHttpPort { get; set; }

        /// <summary>
        /// Gets or sets the port to be used for hosting the webserver required for SSDP.
        /// </summary>
        int SsdpWebServerPort { get; set; }

        /// <summary>
        /// Gets or sets the port where the Telvonex Camera Service shall be listening to for Web Api media communication. (It shall be the same value as <see cref="RalnonoApiWebServerPort"/> if no media encryption is required)
        /// </summary>
        int RalnonoApiMediaPort { get; set; }

        /// <summary>
        /// Gets or sets a value whether the media transfer is encrypted.
        /// </summary>
        bool IsMediaEncrypted { get; set; }

        /// <summary>
        /// Gets or sets the local IP Address.
        /// </summary>
        string LocalIPAddress { get; set; }

        /// <summary>
        /// Gets or sets max array length.
        /// </summary>
        int MaxArrayLength { get; set; }

        /// <summary>
        /// Gets or sets max depth.
        /// </summary>
        int MaxDepth { get; set; }

        /// <summary>
        /// Gets or sets Max items in object graph.
        /// </summary>
        int MaxItemsInObjectGraph { get; set; }

        /// <summary>
        /// Gets or sets the public IP Address.
        /// </summary>
        string PublicIPAddress { get; set; }

        /// <summary>
        /// Gets or sets the public HTTPS port.
        /// </summary>
        int PublicHttpsPort { get; set; }
    }
}
