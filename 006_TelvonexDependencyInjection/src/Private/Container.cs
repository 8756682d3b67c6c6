using Telvonex.Core.DependencyInjection;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telvonex.DependencyInjection.Private
{
    /// <summary>
    /// Wrapper around a service provider.
    /// </summary>
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class Container : IContainer
    {
        /// <summary>
        /// Set by either dispose path; only the resolve and two-argument-or-fewer WithParameters
        /// calls check it, throwing ObjectDisposedException instead of failing on the cleared
        /// field.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Null until SetContainer is called and again after disposal.
        /// </summary>
        private Autofac.IContainer autoFacContainer;

        /// <summary>
        /// Set a service provider to encapsulate
        /// </summary>
        /// <param name="someAutoFacContainer"></param>
        public void SetContainer(Autofac.IContainer someAutoFacContainer)
        {
            this.autoFacContainer = someAutoFacContainer;
        }

        /// <summary>
        /// Get a list of all registered types in the dependency injection container
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetRegisteredTypes()
        {
            List<string> retval = new();
            // One entry per service a registration exposes, so a single registration can add
            // several strings and duplicates are kept; an empty registry gives an empty list.
            foreach (var registration in autoFacContainer.ComponentRegistry.Registrations)
            {
                foreach (var service in registration.Services)
                {
                    // Description is the container's text for the service, not a plain type name.
                    retval.Add(service.Description);
                }
            }
            return retval;
        }

        /// <summary>
        /// Get an object of type `T`
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public T Resolve<T>()
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);
            return this.autoFacContainer.Resolve<T>();
        }

        /// <summary>
        /// Get an object of type `type`
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public object Resolve(Type type)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);
            return this.autoFacContainer.Resolve(type);
        }

        /// <summary>
        /// Supply explicit parameters to constructor for type constructions
        /// </summary>
        /// <typeparam name="TArg1"></typeparam>
        /// <param name="arg1"></param>
        /// <returns></returns>
        public ITypeResolver WithParameters<TArg1>(TArg1 arg1)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);
            // TypedParameter.From keys on the compile-time type TArg1, not the runtime type of
            // arg1, so an argument held in a base-typed variable matches a constructor parameter
            // of that base type.
            return new TypeResolver(this.autoFacContainer, TypedParameter.From(arg1));
        }

        /// <summary>
        /// Supply explicit parameters to constructor for type constructions
        /// </summary>
        /// <typeparam name="TArg1"></typeparam>
        /// <typeparam name="TArg2"></typeparam>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        public ITypeResolver WithParameters<TArg1, TArg2>(TArg1 arg1, TArg2 arg2)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);
            return new TypeResolver(
                this.autoFacContainer,
                TypedParameter.From(arg1),
                TypedParameter.From(arg2)
                );
        }

        /// <summary>
        /// Supply explicit parameters to constructor for type constructions
        /// </summary>
        /// <typeparam name="TArg1"></typeparam>
        /// <typeparam name="TArg2"></typeparam>
        /// <typeparam name="TArg3"></typeparam>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        /// <returns></returns>
        public ITypeResolver WithParameters<TArg1, TArg2, TArg3>(TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            return new TypeResolver(
                this.autoFacContainer,
                TypedParameter.From(arg1),
                TypedParameter.From(arg2),
                TypedParameter.From(arg3)
                );
        }

        /// <summary>
        /// Supply explicit parameters to constructor for type constructions
        /// </summary>
        /// <typeparam name="TArg1"></typeparam>
        /// <typeparam name="TArg2"></typeparam>
        /// <typeparam name="TArg3"></typeparam>
        /// <typeparam name="TArg4"></typeparam>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        /// <param name="arg4"></param>
        /// <returns></returns>
        public ITypeResolver WithParameters<TArg1, TArg2, TArg3, TArg4>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
        {
            return new TypeResolver(
               this.autoFacContainer,
               TypedParameter.From(arg1),
               TypedParameter.From(arg2),
               TypedParameter.From(arg3),
               TypedParameter.From(arg4)
               );
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(disposing: true);
            // Part of the standard dispose pattern, so a derived class with a finalizer does not
            // run it after disposal.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <returns></returns>
        public async ValueTask DisposeAsync()
        {
            // The container is disposed asynchronously first, so async-only cleanup in its
            // components runs.
            await DisposeCoreAsync().ConfigureAwait(false);
            // Passing false marks this object disposed and drops the reference without disposing
            // the container a second time synchronously.
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards repeat calls, so disposing twice is harmless.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Null-conditional because SetContainer may never have been called.
                    this.autoFacContainer?.Dispose();
                }
                isDisposed = true;
                this.autoFacContainer = null;
            }
        }

        /// <summary>
        /// Dispose of any resources not disposed in <see cref="Dispose(bool)"/>
        /// </summary>
        /// <returns></returns>
        protected virtual async ValueTask DisposeCoreAsync()
        {
            // Skipped after a synchronous Dispose, which has already disposed the container and
            // cleared the field.
            if (!isDisposed)
            {
                if (this.autoFacContainer is not null)
                    await this.autoFacContainer.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
