using System;

namespace Telvonex.DependencyInjection
{
    /// <summary>
    /// A dependency injection service provider
    /// </summary>
    public interface IResolver
    {
        #region Resolution
        /// <summary>
        /// Obtain an instance services of a specific type. That type *MUST* have been registered in dependency injection
        /// </summary>
        /// <typeparam name="T">Type of service to resolve</typeparam>
        /// <returns></returns>
        T Resolve<T>();

        /// <summary>
        /// Obtain an instance service of a specific type. That type *MUST* have been registered in dependency injection
        /// </summary>
        /// <param name="type">Type of service to resolve</param>
        /// <returns></returns>
        public object Resolve(Type type);
        #endregion

        #region Parameterized Match

        /// <summary>
        /// Obtain an instnace of type T, supplying some parameters to be matched
        /// constructor must be availabel which constructor parameters that arae assignable from parameters supplied
        /// </summary>
        /// <typeparam name="T">Type to return</typeparam>
        /// <param name="arg1">Parameter to use in op√ütaining constructor</param>
        /// <returns></returns>
        public ITypeResolver WithParameters<TArg1>(TArg1 arg1);

        /// <summary>
        /// <inheritdoc cref="WithParameters{TArg1}(TArg1)"/>
        /// </summary>
        public ITypeResolver WithParameters<TArg1, TArg2>(TArg1 arg1, TArg2 arg2);

        /// <summary>
        /// <inheritdoc cref="WithParameters{TArg1}(TArg1)"/>
        /// </summary>
        public ITypeResolver WithParameters<TArg1, TArg2, TArg3>(TArg1 arg1, TArg2 arg2, TArg3 arg3);


        /// <summary>
        /// <inheritdoc cref="WithParameters{TArg1}(TArg1)"/>
        /// </summary>
        public ITypeResolver WithParameters<TArg1, TArg2, TArg3, TArg4>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4);
        #endregion
    }
}
