using Telvonex.Core.DependencyInjection;
using Autofac;
using Autofac.Core;
using System;
using System.Collections.Generic;

namespace Telvonex.DependencyInjection.Private
{
    /// <summary>
    /// A resolver for a particular type
    /// </summary>
    [ExcludeRegistration]
    internal class TypeResolver : ITypeResolver
    {
        /// <summary>
        /// Initialize with a service provider and some parameters.
        /// Used to request services when a matching constructor exists
        /// with those parameter types
        /// </summary>
        /// <param name="container"></param>
        /// <param name="parameters"></param>
        public TypeResolver(IComponentContext container, params TypedParameter[] parameters)
        {
            this.container = container;
            // The same array is reused on every Resolve call, so every object built gets the same
            // argument instances.
            this.parameters = parameters;
        }

        /// <summary>
        /// Holds the Autofac context directly, so Container's disposed check does not cover calls
        /// made through this resolver.
        /// </summary>
        private readonly IComponentContext container = default!;

        private readonly IEnumerable<TypedParameter> parameters = default!;

        /// <summary>
        /// Get a service of type T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Resolve<T>()
        {
            // Supplied parameters fill only constructor parameters of matching type; the rest are
            // still resolved from the container.
            return this.container.Resolve<T>(this.parameters);
        }

        /// <summary>
        /// Get a service of type `type`
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public object Resolve(Type type)
        {
            return this.container.Resolve(type, this.parameters);
        }
    }
}
