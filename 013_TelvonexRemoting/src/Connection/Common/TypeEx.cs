/*
 * Reflection helpers for the remoting layer: short and readable type names, method signature text,
 * lookup of a first generic argument, service-contract discovery through ServiceContractAttribute,
 * and turning an untyped sequence into a List. Invoke rethrows the target method's own exception
 * rather than the reflection wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class TypeEx
	{
		public static string ShortTypeName(object obj)
		{
			return ShortTypeName(obj.GetType());
		}

		public static string ShortTypeName(Type type)
		{
			return $"{type.FullName}, {AssemblyName(type)}";
		}

		public static string AssemblyName(Type type)
		{
			// Keeps only the simple name before the first comma, so a full name such as "Lib,
			// Culture=neutral, ..." gives "Lib".
			return type.Assembly.FullName.Split(',')[0];
		}

		public static string AssemblyName(object obj)
		{
			return AssemblyName(obj.GetType());
		}

		public static bool IsSameGenericType(this Type type, Type genericType)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition().IsEquivalentTo(genericType);
		}

		public static bool Implements(Type interfaceType, object instance)
		{
			// Compares generic definitions, so a match happens only when interfaceType is an open
			// definition such as IEnumerable<>.
			return instance.GetType().GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition().IsEquivalentTo(interfaceType)) != null;
		}

		public static Type GetInnerType(Type type)
		{
			return TryGetGenericArgument(type);
		}

		public static Maybe<Type> TryGetInnerType(this Type type)
		{
			return TryGetGenericArgument(type);
		}

		/// <summary>
		/// Returns the first generic argument of the type itself, else of the first generic
		/// interface in GetInterfaces order, else null. List&lt;int&gt; gives int, and a
		/// non-generic class implementing IEnumerable&lt;string&gt; gives string.
		/// </summary>
		public static Type TryGetGenericArgument(Type type)
		{
			if (type.IsGenericType)
				return type.GetGenericArguments()[0];

            Type interfaceType = type
                .GetInterfaces()
                .FirstOrDefault(t => t.IsGenericType);

			if (interfaceType != null)
				return interfaceType.GetGenericArguments()[0];

			return null;
		}

        public static object Invoke(object instance, MethodInfo methodInfo, params object[] parameters)
        {
            try
            {
                return methodInfo.Invoke(instance, parameters);
            }
            catch (TargetInvocationException ex)
            {
                // preserves stack trace
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();

                // avoids warning, cannot be executed.
                throw;
            }
        }

		public static object DynamicCastToList(Type type, object enumerable)
		{
            // The element type comes from GetInnerType, so innerType is null when type is neither
            // generic nor implements a generic interface.
            Type innerType = GetInnerType(type);
			
            return Generic.Invoke<object, object>(ToList<object>, enumerable).GenericType(innerType);
		}

		public static string NiceName(Type type)
		{
			if (type.IsGenericType)
			{
				var arguments = type.GetGenericArguments().Select(NiceName).ToArray();
				// Strips the arity suffix and recurses into the arguments, so Dictionary<string,
				// List<int>> becomes "Dictionary<String, List<Int32>>".
				return type.Name.Split('`')[0] + @"<" + string.Join(", ", arguments) + @">";

			}
			return type.Name;
		}

		public static string ToMethodCallText(MethodInfo methodInfo)
		{
			var typeName = methodInfo.DeclaringType.Name;
			var methodName = methodInfo.Name;
			var parameters = GetParameterTypeNames(methodInfo);
			var methodParameterText = string.Join(", ", parameters);
			var returnTypeName = NiceName(methodInfo.ReturnType);

			// For example, Task<int> Get(string key) on type Repo gives "Task<Int32>
			// Repo.Get(String key)".
			return Format.Text("{0} {1}.{2}({3})", returnTypeName, typeName, methodName, methodParameterText);
		}

		public static bool HasServiceBehaviorAttribute(Type type)
		{
			// Matches by simple type name, so any attribute class named ServiceBehaviorAttribute
			// counts, inherited attributes included.
			return type.GetCustomAttributes(true).Any(a => a.GetType().Name == "ServiceBehaviorAttribute");
		}

		public static Type GetServiceContractInterface(Type type)
		{
			return type.GetInterfaces().First(IsServiceContract);
		}

		public static IEnumerable<Type> GetServiceContractInterfaces(Type type)
		{
			// An interface type that is itself a contract is added after the contracts it
			// inherits.
			var thisInterface = type.IsInterface && IsServiceContract(type) ? new []{type} : Enumerable.Empty<Type>();
			return type.GetInterfaces().Where(IsServiceContract).Concat(thisInterface).ToList();
		}

		public static bool IsServiceContract(Type type)
		{
			return type.GetCustomAttributes(false).Any(a => a.GetType().IsAssignableFrom(typeof (ServiceContractAttribute)));
		}

		public static bool IsTask(Type type)
		{
			return typeof (Task).IsAssignableFrom(type);
		}

		public static bool IsEnumerable(Type type)
		{
			return type.IsGenericType && typeof (IEnumerable).IsAssignableFrom(type);
		}

		public static bool IsTaskEnumerable(Type type)
		{
			// True only for a closed Task<T> whose T is a generic enumerable, such as
			// Task<List<int>> but not Task<int[]>.
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof (Task<>) && IsEnumerable(GetInnerType(type));
		}

		private static IEnumerable<string> GetParameterTypeNames(MethodInfo methodInfo)
		{
			return methodInfo.GetParameters().Select(p => NiceName(p.ParameterType) + " " + p.Name).ToList();
		}

		private static object ToList<T>(object enumerable)
		{
            var c = (IEnumerable)enumerable;
		    return c.Cast<T>().ToList();
		}
	}
}
