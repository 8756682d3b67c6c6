/*
 * Decides whether a type may be deserialized or recast. Enums, a fixed set of primitive, built-in
 * and collection types, and any type from a known assembly pass; a generic type must also have
 * every type argument pass. The assembly set starts with this assembly and is static. Each
 * instance built adds its configured assemblies to that set, which is shared by all instances and
 * only grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{
	public class SerializationWhiteList
	{
		private static readonly HashSet<Type> PrimitiveTypes = new HashSet<Type>
		{
			typeof(Boolean),
			typeof(Byte),
			typeof(SByte),
			typeof(Char),
			typeof(Decimal),
			typeof(Double),
			typeof(Single),
			typeof(Int32),
			typeof(UInt32),
			typeof(Int64),
			typeof(UInt64),
			typeof(Int16),
			typeof(UInt16),
			typeof(String),
			typeof(Object)
		};

		private static readonly HashSet<Type> BuiltInTaskTypes = new HashSet<Type>
		{
			typeof(Task<>),
			typeof(CancellationToken),
			typeof(CancellationTokenSource)
		};

		private static readonly HashSet<Type> BuiltInClassTypes = new HashSet<Type>
		{
			typeof(Uri),
			typeof(Version)
		};

		private static readonly HashSet<Type> BuiltInStructTypes = new HashSet<Type>
		{
			typeof(DateTime),
			typeof(TimeSpan),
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
			typeof(Nullable<>)
		};

		private static readonly HashSet<Type> GenericEnumerableTypes = new HashSet<Type>
		{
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
			typeof(IEnumerable<>),
			typeof(IList<>),
			typeof(IReadOnlyList<>),
			typeof(IDictionary<,>),
			typeof(IReadOnlyDictionary<,>),
			typeof(ICollection<>),
			typeof(IReadOnlyCollection<>),
			typeof(ISet<>)
		};

		/// <summary>
		/// Generic entries are open definitions such as List&lt;&gt;, matched against
		/// GetGenericTypeDefinition in ValidateType.
		/// </summary>
		private static readonly HashSet<Type> KnownTypes = new HashSet<Type>(PrimitiveTypes
			.Concat(BuiltInClassTypes)
			.Concat(BuiltInStructTypes)
			.Concat(BuiltInTaskTypes)
			.Concat(GenericEnumerableTypes));

		private static readonly HashSet<Assembly> KnownAssemblies = new HashSet<Assembly>
		{
			typeof(SerializationWhiteList).Assembly,
		};

		public SerializationWhiteList(ISerializerConfiguration serializerConfiguration)
		{
			KnownAssemblies.UnionWith(serializerConfiguration.KnownAssemblies);
		}

		public bool ValidateType(Type type)
		{
			// Arrays are unwrapped to their innermost element type, so int[][] is checked as int.
			while (type.IsArray)
			{
				type = type.GetElementType() ?? type;
			}

			// Every enum passes, whatever assembly declares it.
			if (type.IsEnum)
			{
				return true;
			}

			if (!type.IsGenericType)
			{
				// A non-generic type passes by exact match in the list or by its assembly. A type
				// that only derives from a listed type does not pass on that ground.
				return KnownTypes.Contains(type) || KnownAssemblies.Contains(type.Assembly);
			}

			// The definition must be listed or come from a known assembly; a constructed type's
			// Assembly is that of its definition.
			if (!KnownTypes.Contains(type.GetGenericTypeDefinition()) && !KnownAssemblies.Contains(type.Assembly))
			{
				return false;
			}

			// Each type argument is checked recursively. Example: Dictionary<string, Guid[]>
			// passes because Dictionary<,>, string and Guid are all listed, while List<T> fails
			// for a T outside the lists and the known assemblies.
			return type.GenericTypeArguments.Aggregate(
				true,
				(valid, genericTypeArgument) => valid && ValidateType(genericTypeArgument));
		}
	}
}
