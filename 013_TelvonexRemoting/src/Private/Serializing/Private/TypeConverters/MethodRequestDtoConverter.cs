/*
 * Converts MethodRequest objects to and from MethodRequestDto, the wire form that names the
 * service, method and parameters as text. Outgoing, the call id becomes a string, the interface
 * type becomes a service name through RemoteUri, and the parameters become a name-to-value map.
 * Incoming, the service name is resolved back to a type through IServiceTypeInformation and the
 * method is looked up by name. The named values are then laid out in declared parameter order and
 * passed to the serializer's RecastObjectArray with the declared parameter types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters
{
	internal class MethodRequestDtoConverter : IDtoConverter
	{
		private readonly ISerializer serializer;
		private readonly IServiceTypeInformation serviceTypeInformation;

		public MethodRequestDtoConverter(
			ISerializer serializer,
			IServiceTypeInformation serviceTypeInformation)
		{
			this.serializer = serializer;
			this.serviceTypeInformation = serviceTypeInformation;
		}

		/// <summary>
		/// Returns null for any type other than MethodRequest, so this converter claims only that
		/// exact type.
		/// </summary>
		public Type TryGetDtoType(Type originalType)
		{
			if (originalType == typeof(MethodRequest))
				return typeof(MethodRequestDto);

			return null;
		}

		public object ToDto(object originalObject, Type originalType, DataContext context)
		{
			var methodRequest = (MethodRequest)originalObject;
			var methodCall = methodRequest.MethodCall;

			var id = methodCall.CallId.ToString();

			var service = ToServiceTypeName(methodCall);
			var method = methodCall.MethodName;

			var parameters = methodCall.ParametersWithNames();

			return new MethodRequestDto(id, service, method, parameters);
		}

		public object FromDto(object dtoObject, Type originalType, DataContext context)
		{
			var methodRequestDto = (MethodRequestDto)dtoObject;

			var methodCallId = new CallId(methodRequestDto.Id);
			var service = methodRequestDto.Service;
			var method = methodRequestDto.Method;
			// A DTO with no parameters map is treated as an empty map, so every parameter then
			// comes out null.
			var namedParameters = methodRequestDto.Parameters ?? new Dictionary<string, object>();

			// When the service name resolves to no type, the request is still built, but it holds
			// only its id and a null MethodCall.
			var type = serviceTypeInformation.TryGetServiceType(service);

			MethodCall methodCall = null;

			if (type != null)
			{
				var methodInfo = type.GetMethod(method);
				var parameters = GetParameters(methodInfo, namedParameters);
				parameters = RecastParameters(methodInfo, parameters, context);
				methodCall = new MethodCall(methodCallId, methodInfo, parameters);
			}

			return new MethodRequest(methodCallId, methodCall);
		}

		/// <summary>
		/// Matches by name, not position: for Foo(int a, string b) and the map {b: "x"}, the result
		/// is [null, "x"]; names in the map that the method lacks are ignored.
		/// </summary>
		private static object[] GetParameters(System.Reflection.MethodInfo methodInfo, IDictionary<string, object> namedParameters)
		{
			var parameterNames =
				methodInfo.GetParameters()
						  .Select(p => p.Name)
						  .ToList();

			var parameters = new object[parameterNames.Count];

			for (var i = 0; i < parameters.Length; i++)
			{
				object parameter = null;
				namedParameters.TryGetValue(parameterNames[i], out parameter);
				parameters[i] = parameter;
			}

			return parameters;
		}

		private object[] RecastParameters(System.Reflection.MethodInfo methodInfo, object[] parameters, DataContext context)
		{
			var parameterTypes = GetParameterTypes(methodInfo);

			serializer.RecastObjectArray(parameterTypes, parameters, context);

			return parameters;
		}

		private static string ToServiceTypeName(MethodCall methodCall)
		{
			var serviceType = methodCall.InterfaceType;
			var remoteUri = new RemoteUri().WithServiceName(serviceType);
			return remoteUri.ServiceName();
		}

		private static Type[] GetParameterTypes(System.Reflection.MethodInfo methodInfo)
		{
			var parameterTypes =
				methodInfo.GetParameters()
						  .Select(p => p.ParameterType)
						  .ToArray();

			return parameterTypes;
		}
	}
}
