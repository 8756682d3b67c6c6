/*
 * A Json.NET contract resolver that turns on full type-name handling for properties whose declared
 * type cannot say which concrete type to build. A property qualifies when its type is object,
 * abstract or an interface. It also qualifies when it is a dictionary or enumerable whose key,
 * value or element type is one of these. A TypeNameHandling already set on the property is left as
 * it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telvonex.Remoting.Connection.Serializing;
using Telvonex.Remoting.Connection.Common;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{
	internal class CustomContractResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var jsonProperty = base.CreateProperty(member, memberSerialization);

			var propertyType = jsonProperty.PropertyType;

			if (!jsonProperty.TypeNameHandling.HasValue && NeedTypeHandling(propertyType))
			{
				jsonProperty.TypeNameHandling = TypeNameHandling.All;
			}

			return jsonProperty;
		}

		private static bool NeedTypeHandling(Type type)
		{
			if (IsDictionary(type))
			{
				return DictionaryNeedTypeHandling(type);
			}

			// Dictionaries are checked first because they also implement IEnumerable of key/value
			// pairs, a struct element type that would never need handling. Strings reach this
			// branch too, since string implements IEnumerable<char>, and they yield false.
			if (IsEnumerable(type))
			{
				return EnumerableNeedTypeHandling(type);
			}

			return TypeNeedTypeHandling(type);
		}

		private static bool DictionaryNeedTypeHandling(Type type)
		{
			if (!type.IsSameGenericType(typeof(IDictionary<,>)))
			{
				type = type.GetInterfaces().First(t => t.IsSameGenericType(typeof(IDictionary<,>)));
			}

			// Example: Dictionary<string, IShape> gives key string and value IShape; the interface
			// value type makes the property get TypeNameHandling.All.
			var keyType = type.GetGenericArguments()[0];
			var valueType = type.GetGenericArguments()[1];

			return TypeNeedTypeHandling(keyType) || TypeNeedTypeHandling(valueType);
		}

		private static bool EnumerableNeedTypeHandling(Type type)
		{
			if (!type.IsSameGenericType(typeof(IEnumerable<>)))
			{
				type = type.GetInterfaces().First(t => t.IsSameGenericType(typeof(IEnumerable<>)));
			}

			var elementType = type.GetGenericArguments()[0];
			return TypeNeedTypeHandling(elementType);
		}


		private static bool TypeNeedTypeHandling(Type type)
		{
			return type == typeof(Object) || type.IsAbstract || type.IsInterface;
		}


		private static bool IsDictionary(Type type)
		{
			if (!type.IsSameGenericType(typeof(IDictionary<,>)))
			{
				return type.GetInterfaces().FirstOrDefault(t => t.IsSameGenericType(typeof(IDictionary<,>))) != null;
			}

			return true;
		}

		private static bool IsEnumerable(Type type)
		{
			if (!type.IsSameGenericType(typeof(IEnumerable<>)))
			{
				return type.GetInterfaces().FirstOrDefault(t => t.IsSameGenericType(typeof(IEnumerable<>))) != null;
			}

			return true;
		}
	}
}
