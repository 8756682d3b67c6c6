namespace Telvonex.RemoteAccess.Proxy
{
    /// <summary>
    /// Entry point for managing shared secrets
    /// </summary>
    public interface ISharedSecretService
    {
        /// <summary>
        /// Gets secret
        /// </summary>
        /// <returns>Secret key</returns>
        SharedSecret GetSecret();
    }
}
