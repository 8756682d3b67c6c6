using System;

namespace Telvonex.DependencyInjection
{
    /// <summary>
    /// Represents a service provider for a particular type.
    /// <br/>
    /// </summary>
    /// <remarks>
    /// This is especially helpful, for example, when parameters
    /// need to be supplied to the constructor to be matched for type instancing
    /// </remarks>
    public interface ITypeResolver
    {
        /// <summary>
        /// Every call uses the same supplied parameters; they are not consumed.
        /// </summary>
        T Resolve<T>();

        object Resolve(Type type);
    }
}
