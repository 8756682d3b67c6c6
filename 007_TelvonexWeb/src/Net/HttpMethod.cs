namespace Telvonex.Web.Net
{
    /// <summary>
    /// Enum containing common Http Methods
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Request to get data.
        /// </summary>
        Get,
        /// <summary>
        /// Request to create objects on server.
        /// </summary>
        Post,
        /// <summary>
        /// Request to update specific object on server.
        /// </summary>
        Put,
        /// <summary>
        /// Request to delete specific object on server.
        /// </summary>
        Delete
    }
}
