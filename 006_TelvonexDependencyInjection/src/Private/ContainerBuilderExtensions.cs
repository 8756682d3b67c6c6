using Autofac;
using Autofac.Builder;
using Autofac.Core;
using System;
using System.Reflection;

namespace Telvonex.DependencyInjection.Private
{
    internal static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Custom method to list all constructors, including non-public ones.
        /// </summary>
        /// <typeparam name="TLimit"></typeparam>
        /// <typeparam name="TReflectionActivatorData"></typeparam>
        /// <typeparam name="TStyle"></typeparam>
        /// <param name="registration"></param>
        /// <returns></returns>
        public static IRegistrationBuilder<TLimit, TReflectionActivatorData, TStyle> FindAllConstructors<TLimit, TReflectionActivatorData, TStyle>(this IRegistrationBuilder<TLimit, TReflectionActivatorData, TStyle> registration)
            where TReflectionActivatorData : ReflectionActivatorData
        {
            // Replaces Autofac's default finder, which only offers public constructors, so
            // non-public ones become candidates too.
            return registration.FindConstructorsWith(GetAllConstructors);
        }

        /// <summary>
        /// List all constructors
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private static ConstructorInfo[] GetAllConstructors(Type t)
        {
            // Instance leaves out the static constructor; Autofac's usual rules still choose among
            // the constructors returned.
            return t.GetConstructors(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }
    }
}
