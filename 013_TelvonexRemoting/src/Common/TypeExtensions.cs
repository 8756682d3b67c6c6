/*
 * Classifies types for the HTTP client (Task, generic enumerables, and a Task of such an
 * enumerable), takes a generic type's first argument, builds a typed List from untyped items and
 * renders a method as readable signature text. IsTaskEnumerable and DynamicCastToList both rely on
 * GetInnerType, so its first-argument rule decides which element type they see.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// The type rules of the older engine's TypeEx, as extensions for the HTTP client.
    /// </summary>
    public static class TypeExtensions
    {
        public static bool IsTask(this Type type)
        {
            // Task<T> derives from Task, so both Task and Task<T> give true; ValueTask is a struct
            // and gives false.
            return typeof(Task).IsAssignableFrom(type);
        }

        public static bool IsEnumerable(this Type type)
        {
            // Only generic types count: List<int> gives true, while string and int[] give false
            // because they are not generic types themselves.
            return type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type);
        }

        public static bool IsTaskEnumerable(this Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) && type.GetInnerType().IsEnumerable();
        }

        /// <summary>
        /// The type's first generic argument, else the first generic interface's, else null.
        /// </summary>
        public static Type GetInnerType(this Type type)
        {
            if (type.IsGenericType)
            {
                return type.GetGenericArguments()[0];
            }

            return type.GetInterfaces().FirstOrDefault(t => t.IsGenericType)?.GetGenericArguments()[0];
        }

        /// <summary>
        /// A List of the element type of <paramref name="type"/> holding the given items.
        /// </summary>
        public static object DynamicCastToList(this Type type, IEnumerable items)
        {
            // An item whose type doesn't match the element type makes the non-generic IList.Add
            // throw ArgumentException.
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetInnerType()));
            foreach (var item in items)
            {
                list.Add(item);
            }

            return list;
        }

        public static string ToMethodCallText(this MethodInfo methodInfo)
        {
            var parameters = methodInfo.GetParameters().Select(p => NiceName(p.ParameterType) + " " + p.Name);
            return $"{NiceName(methodInfo.ReturnType)} {methodInfo.DeclaringType?.Name}.{methodInfo.Name}({string.Join(", ", parameters)})";
        }

        public static bool IsEmpty<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            return dictionary.Count == 0;
        }

        private static string NiceName(Type type)
        {
            if (!type.IsGenericType)
            {
                return type.Name;
            }

            // The arity suffix is cut at the backtick and the arguments are named recursively, so
            // Task`1 of List`1 of Int32 becomes Task<List<Int32>>.
            return type.Name.Split('`')[0] + "<" + string.Join(", ", type.GetGenericArguments().Select(NiceName)) + ">";
        }
    }
}
