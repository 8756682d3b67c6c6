/*
 * Turns certain enumerables into a plain list of their element type. These are LINQ iterator types
 * nested in Enumerable, collections nested in Dictionary<,>, and generic enumerables from outside
 * the core framework assemblies that are neither dictionaries nor [DataContract] types.
 * TryGetDtoType reports IEnumerable<T> as the DTO type, while ToDto builds a List<T>. FromDto
 * hands the value back unchanged, so the receiver gets the list and not the original collection
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
    internal class EnumerableConverter : IDtoConverter
    {
        public Type TryGetDtoType(Type originalType)
        {
            // Matches the generic iterator classes nested in Enumerable, such as the one behind a
            // Where call over int items, which maps to IEnumerable<int>.
            if (typeof(IEnumerable).IsAssignableFrom(originalType) &&
                originalType.DeclaringType != null &&
                originalType.DeclaringType == typeof(Enumerable) && 
                originalType.IsGenericType)
                {
                    Log.Warn("A Link enumerable, not evaluated {0}", originalType);
                    var innerType = GetEnumerableInnerType(originalType);
                    Log.Warn("Converting {0} to List<{1}>", originalType, innerType);
                    return MakeListTypeType(innerType);
                }

            // A nested type of a generic class reports the open Dictionary<,> as its
            // DeclaringType, so this case catches the dictionary's key and value collections.
            if (typeof(IEnumerable).IsAssignableFrom(originalType) &&
                originalType.DeclaringType != null &&
                originalType.DeclaringType == typeof(Dictionary<,>) &&
                originalType.IsGenericType)
                    return MakeListTypeType(GetEnumerableInnerType(originalType));

            if (typeof(IEnumerable).IsAssignableFrom(originalType) &&
                originalType.IsGenericType &&
                !IsNetType(originalType) &&
                !(IsDictionary(originalType)))
            {
                Log.Warn("A Non standard list, {0} ????", originalType);
                // Types marked [DataContract], including through inheritance, keep their own shape
                // and get no DTO from this converter.
                if (!IsDataContract(originalType))
                {
                    Log.Warn("Unsupported list type, list {0}", originalType);
                    var innerType = GetEnumerableInnerType(originalType);
                    Log.Warn("Converting {0} to List<{1}>", originalType, innerType);
                    return MakeListTypeType(innerType);
                }
            }
            return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            if (originalObject == null)
                return null;

            return ToListOfType(GetEnumerableInnerType(originalType), originalObject);
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            return dtoObject;
        }

        private static Type GetEnumerableInnerType(Type type)
        {
            // First throws InvalidOperationException when the type implements no IEnumerable<>. If
            // the type implements several, the first one that GetInterfaces lists decides.
            return type
                    .GetInterfaces()
                    .First(t => t.IsSameGenericType(typeof(IEnumerable<>)))
                    .GetInnerType();
        }

        private static Type MakeListTypeType(Type genericType)
        {
            return typeof (IEnumerable<>).MakeGenericType(genericType);
        }

        private static bool IsNetType(Type type)
        {
            // Types from the assembly holding IEnumerable or the one holding HashSet<T> count as
            // framework types and are left out of the third case.
            return type.Assembly == typeof(IEnumerable).Assembly ||
                   type.Assembly == typeof(HashSet<int>).Assembly;
        }

        private static bool IsDictionary(Type type)
        {
            return type.IsSameGenericType(typeof (IDictionary<,>)) ||
                type.GetInterfaces().FirstOrDefault(t => t.IsSameGenericType(typeof (IDictionary<,>))) != null;
        }

        private static bool IsDataContract(Type type)
        {
            return type.GetCustomAttributes(typeof(DataContractAttribute), true).Any();
        }

        private static object ToListOfType(Type innerType, object list)
        {
            // Calls the generic overload below with T set to innerType through the Generic helper,
            // because the element type is known only at runtime.
            return (
                    Generic
                    .Invoke<object, object>(ToListOfType<object>, list)
                    .GenericType(innerType)
                );
        }

        private static object ToListOfType<T>(object enumerable)
        {
            var collection = (IEnumerable)enumerable;
            var convertedList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(T)));

            // Enumerating here runs any deferred LINQ query. The non-generic IList.Add throws
            // ArgumentException for an item that is not a T.
            foreach (var item in collection)
            {
                convertedList.Add(item);
            }

            return convertedList;
        }
    }
}
