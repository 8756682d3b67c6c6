/*
 * Makes Newtonsoft write type names for properties whose declared type does not say what to build.
 * A property gets TypeNameHandling.All when its type is object, abstract or an interface. It also
 * gets it when its type is a dictionary whose key or value type is one of those, or an enumerable
 * whose element type is. Dictionary and enumerable shapes are found by matching the type itself,
 * or else any interface it implements, with IsSameGenericType.
 */
using Telvonex.Remoting.Private.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Linq;
using System.Reflection;

namespace Telvonex.Remoting.Private.Serializing.Private.Json
{
    internal class CustomContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Runs for each member while Newtonsoft builds a contract. A TypeNameHandling already set
        /// on the property, such as by DataDto.Value's JsonProperty attribute, is left as it is.
        /// </summary>
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            var propertyType = property.PropertyType;

            if (!property.TypeNameHandling.HasValue && NeedTypeHandling(propertyType))
            {
                property.TypeNameHandling = TypeNameHandling.All;
            }

            return property;
        }

        /// <summary>
        /// Collection types are judged by their key, value or element types, not by their own. A
        /// collection property declared as an interface gets no type names unless those inner types
        /// need them.
        /// </summary>
        private static bool NeedTypeHandling(System.Type type)
        {
            // Dictionaries are checked first because they also implement
            // IEnumerable<KeyValuePair<,>>, and that struct element type would never call for type
            // names.
            if (IsDictionary(type))
            {
                return DictionaryNeedTypeHandling(type);
            }

            if (IsEnumerable(type))
            {
                return EnumerableNeedTypeHandling(type);
            }


            return TypeNeedTypeHandling(type);
        }

        private static bool DictionaryNeedTypeHandling(System.Type type)
        {
            if (!type.IsSameGenericType(typeof(System.Collections.Generic.IDictionary<,>)))
            {
                // First cannot throw here, because this runs only after IsDictionary found an
                // interface with the same predicate.
                type = type.GetInterfaces().First(t => t.IsSameGenericType(typeof(System.Collections.Generic.IDictionary<,>)));
            }

            var keyType = type.GetGenericArguments()[0];
            var valueType = type.GetGenericArguments()[1];

            return TypeNeedTypeHandling(keyType) || TypeNeedTypeHandling(valueType);
        }

        private static bool EnumerableNeedTypeHandling(System.Type type)
        {
            if (!type.IsSameGenericType(typeof(System.Collections.Generic.IEnumerable<>)))
            {
                type = type.GetInterfaces().First(t => t.IsSameGenericType(typeof(System.Collections.Generic.IEnumerable<>)));
            }

            return TypeNeedTypeHandling(type.GetGenericArguments()[0]);
        }

        private static bool TypeNeedTypeHandling(System.Type type)
        {
            // add type name to object and abstract property types.
            return type == typeof(object) || type.IsAbstract || type.IsInterface;
        }

        private static bool IsDictionary(System.Type type)
        {
            if (!type.IsSameGenericType(typeof(System.Collections.Generic.IDictionary<,>)))
            {
                return null !=
                    type.GetInterfaces().FirstOrDefault(t => t.IsSameGenericType(typeof(System.Collections.Generic.IDictionary<,>)));
            }

            return true;
        }

        private static bool IsEnumerable(System.Type type)
        {
            if (!type.IsSameGenericType(typeof(System.Collections.Generic.IEnumerable<>)))
            {
                return null !=
                    type.GetInterfaces().FirstOrDefault(t => t.IsSameGenericType(typeof(System.Collections.Generic.IEnumerable<>)));
            }

            return true;
        }
    }
}
