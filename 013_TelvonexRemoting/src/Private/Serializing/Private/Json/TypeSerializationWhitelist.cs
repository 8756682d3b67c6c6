/*
 * Decides whether a type bound from incoming JSON may be deserialized. An enum passes, and an
 * array passes when its element type does. A generic passes when its definition is listed or its
 * assembly is allowed, and every type argument passes; any other type passes when it is listed or
 * its assembly is allowed. Allowed assemblies are the one holding CustomSerializationBinder plus
 * those in the serializer configuration. A failing type throws only when the development flag is
 * on; otherwise it is logged, reported to telemetry and let through.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;

namespace Telvonex.Remoting.Private.Serializing.Private.Json
{
    [SingleInstance]
    internal class TypeSerializationWhitelist : ITypeSerializationWhitelist
    {
        #region default whitelist

        private static readonly System.Type[] builtInSimpleTypes =
            new[]
            {
                typeof(bool),
                typeof(byte),
                typeof(sbyte),
                typeof(char),
                typeof(decimal),
                typeof(double),
                typeof(float),
                typeof(int),
                typeof(uint),
                typeof(long),
                typeof(ulong),
                typeof(short),
                typeof(ushort),
                typeof(string),
            };

        /// <summary>
        /// Generic entries are open definitions matched through GetGenericTypeDefinition, so
        /// Nullable&lt;&gt; admits Nullable&lt;int&gt; once int passes.
        /// </summary>
        private static readonly System.Type[] systemStructTypes =
            new[]
            {
                typeof(System.DateTime),
                typeof(System.TimeSpan),
                typeof(DateTimeOffset),
                typeof(Guid),
                typeof(ValueTuple<>),
                typeof(ValueTuple<,>),
                typeof(ValueTuple<,,>),
                typeof(ValueTuple<,,,>),
                typeof(ValueTuple<,,,,>),
                typeof(ValueTuple<,,,,,>),
                typeof(ValueTuple<,,,,,,>),
                typeof(ValueTuple<,,,,,,,>),
                typeof(Nullable<>),
            };

        /// <summary>
        /// The tuple entries cover arities one to eight; each closed tuple still needs every
        /// element type to pass.
        /// </summary>
        private static readonly System.Type[] systemClassTypes =
            new[]
            {
                typeof(Version),
                typeof(Uri),
                typeof(Tuple<>),
                typeof(Tuple<,>),
                typeof(Tuple<,,>),
                typeof(Tuple<,,,>),
                typeof(Tuple<,,,,>),
                typeof(Tuple<,,,,,>),
                typeof(Tuple<,,,,,,>),
                typeof(Tuple<,,,,,,,>),
            };

        /// <summary>
        /// Interface definitions are listed too, so a type argument such as the IList&lt;int&gt;
        /// inside List&lt;IList&lt;int&gt;&gt; passes the recursive check.
        /// </summary>
        private static readonly Type[] genericCollectionTypes = 
            new [] { 
                typeof(System.Collections.Generic.List<>),
                typeof(System.Collections.Generic.LinkedList<>),
                typeof(System.Collections.Generic.SortedList<,>),
                typeof(System.Collections.Generic.Dictionary<,>),
                typeof(System.Collections.ObjectModel.ReadOnlyDictionary<,>),
                typeof(System.Collections.Generic.SortedDictionary<,>),
                typeof(System.Collections.ObjectModel.Collection<>),
                typeof(System.Collections.ObjectModel.ReadOnlyCollection<>),
                typeof(System.Collections.Generic.HashSet<>),
                typeof(System.Collections.Generic.SortedSet<>),
                typeof(System.Collections.Generic.Queue<>),
                typeof(System.Collections.Generic.Stack<>),

                typeof(System.Collections.Generic.IEnumerable<>),
                typeof(System.Collections.Generic.IList<>),
                typeof(System.Collections.Generic.IReadOnlyList<>),
                typeof(System.Collections.Generic.IDictionary<,>),
                typeof(System.Collections.Generic.IReadOnlyDictionary<,>),
                typeof(System.Collections.Generic.ICollection<>),
                typeof(System.Collections.Generic.IReadOnlyCollection<>),
                typeof(System.Collections.Generic.ISet<>),
            };

        #endregion

        private readonly Plugins.IRemotingTelemetryHandler remotingTelemetry;

        /// <summary>
        /// One set merged from all four arrays; ValidTypes hands out this same instance rather than
        /// a copy.
        /// </summary>
        private readonly HashSet<System.Type> defaultValidTypes = new HashSet<System.Type>(
            builtInSimpleTypes
            .Concat(systemStructTypes)
            .Concat(systemClassTypes)
            .Concat(genericCollectionTypes)
            );

        /// <summary>
        /// Every type in an assembly in this set passes. The constructor adds the configured
        /// assemblies, and UnionWith ignores repeats.
        /// </summary>
        private readonly HashSet<Assembly> defaultValidAssemblies = new HashSet<Assembly>
        {
            typeof(CustomSerializationBinder).Assembly,
        };

        public TypeSerializationWhitelist(IRemotingSerializerConfiguration remotingSerializerConfiguration, Plugins.IRemotingTelemetryHandler remotingTelemetry)
        {
            this.remotingTelemetry = remotingTelemetry;
            defaultValidAssemblies.UnionWith(remotingSerializerConfiguration.ValidAssemblies);
        }

        public IEnumerable<System.Type> ValidTypes => defaultValidTypes;

        public IEnumerable<Assembly> ValidAssemblies => defaultValidAssemblies;

        /// <summary>
        /// CustomSerializationBinder calls this for each type it binds; valid types return without
        /// logging.
        /// </summary>
        public void ValidateType(System.Type type)
        {
            if (TypeIsValid(type, defaultValidTypes, defaultValidAssemblies))
            {
                return;
            }

            var assemblyName = type.Assembly.GetName().FullName;
            var typeName = type.FullName;

            // Only with this flag set does a failing type stop deserialization; otherwise the
            // binder still returns it after the warning and the telemetry call.
            if (DevelopmentFeatures.EnableDeserializationWhitelist)
                throw new InvalidTypeException(assemblyName, typeName);

            Log.Warn($"Invalid type found during deserialization: {typeName}, {assemblyName}");
            remotingTelemetry.MissingTypeDuringDeserialization(assemblyName, typeName);
        }

        /// <summary>
        /// Takes the sets as arguments rather than reading the fields. Example:
        /// Dictionary&lt;string, List&lt;Guid&gt;&gt; passes because Dictionary&lt;,&gt; and
        /// List&lt;&gt; are listed and so are string and Guid. Dictionary&lt;string, Exception&gt;
        /// fails unless Exception's assembly is allowed.
        /// </summary>
        public bool TypeIsValid(System.Type type, System.Collections.Generic.HashSet<System.Type> validTypes, System.Collections.Generic.HashSet<Assembly> validAssemblies)
        {
            // Unwrap arrays.
            while (type.IsArray)
            {
                // Strips every array rank, so int[][] is judged as int and an enum array as an
                // enum.
                type = type.GetElementType() ?? type;
            }

            // All enums are allowed since they are integral types.
            if (type.IsEnum)
            {
                return true;
            }

            // Only specific generic collection types are valid.
            if (type.IsGenericType)
            {
                // This gate passes when either the definition is listed or the assembly is
                // allowed; the type arguments are checked next in both cases.
                if (!validTypes.Contains(type.GetGenericTypeDefinition()) && !validAssemblies.Contains(type.Assembly))
                {
                    return false;
                }

                // Every argument must pass; after one fails, && skips the recursive calls for the
                // rest. A generic with no type arguments, such as an open definition, yields the
                // seed true.
                return type.GenericTypeArguments
                        .Aggregate(true, (valid, genericTypeArgument) => valid && TypeIsValid(genericTypeArgument, validTypes, validAssemblies));
            }

            // Non-generic types are valid if in their assembly is in the list of valid assemblies or if they are in the list of valid types.
            return validTypes.Contains(type) || validAssemblies.Contains(type.Assembly);
        }
    }
}
