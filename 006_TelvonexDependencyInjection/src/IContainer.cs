namespace Telvonex.DependencyInjection
{
    /// <summary>
    /// Represents a container that can be used to
    /// resolve dependencies with dependency injection
    /// </summary>
    public interface IContainer : IResolver, System.IDisposable, System.IAsyncDisposable
    {
        /// <summary>
        /// Service descriptions from the container, possibly repeated, not type names.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> GetRegisteredTypes();
    }
}
