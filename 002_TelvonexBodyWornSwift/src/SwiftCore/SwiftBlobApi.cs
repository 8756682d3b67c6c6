using System.ComponentModel;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    /// <summary>
    /// Selects the blob storage API that the endpoint speaks.
    /// </summary>
    public enum SwiftBlobApi
    {
        /// <summary>
        ///     Swift 1.0 API
        /// </summary>
        [Description("Swift 1.0")]
        Swift1,

        /// <summary>
        ///     S3 API
        /// </summary>
        S3,

        /// <summary>
        ///     Azure API
        /// </summary>
        Azure
    }
}
