/*
 * Maps a MethodRequest to a MethodRequestDto made of strings and named parameters, and back again.
 * Outgoing, the call id becomes text, the interface type becomes a service name through RemoteUri,
 * and the arguments are keyed by parameter name. Incoming, the service name is resolved through
 * IServiceTypeInformation and the method is found by name. The arguments are then put back into
 * declaration order and recast by the serializer to the parameter types. A request whose service
 * or method cannot be resolved still comes back as a MethodRequest with its call id but no
 * MethodCall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
   internal class MethodRequestDtoConverter : IDtoConverter
   {
      private readonly ISerializer serializer;
      private readonly IServiceTypeInformation serviceTypeInformation;

      public MethodRequestDtoConverter(ISerializer serializer, IServiceTypeInformation serviceTypeInformation)
      {
         this.serializer              = serializer;
         this.serviceTypeInformation  = serviceTypeInformation;
      }

      public Type? TryGetDtoType(Type originalType)
      {
         if (originalType == typeof(MethodRequest))
         {
            return typeof(MethodRequestDto);
         }

         return null;
      }

      public object ToDto(object originalObject, Type originalType, DataContext context)
      {
         var methodCall           = ((MethodRequest)originalObject).MethodCall;
         string callIdText        = methodCall.CallId.ToString();
         // The name is derived the same way a RemoteUri names a service, from the call's interface
         // type.
         string serviceName       = ToServiceTypeName(methodCall);
         string methodName        = methodCall.MethodName;
         IDictionary<string, object?> parameters = methodCall.ParametersWithNames();

         return new MethodRequestDto(callIdText, serviceName, methodName, parameters);
      }

      public object FromDto(object dtoObject, Type originalType, DataContext context)
      {
         var dto           = (MethodRequestDto)dtoObject;
         var callId        = new CallId(dto.Id);
         var serviceName   = dto.Service;
         var methodName    = dto.Method;
         // A DTO without parameters is treated as an empty set, so every argument of the resolved
         // method ends up null.
         var parameters    = dto.Parameters ?? new Dictionary<string, object>();
         Type? serviceType = serviceTypeInformation.TryGetServiceType(serviceName);

         MethodCall? methodCall = null;

         if (serviceType != null)
         {
            // Lookup is by name only, so an unknown or overloaded method name leaves the
            // MethodCall null, as an unknown service name does.
            var methods          = serviceType.GetMethods().Where(m => m.Name == methodName).ToList();
            var methodInfo       = methods.Count == 1 ? methods[0] : null;
            if (methodInfo != null)
            {
               // Ordering comes first because the recast step is given the parameter types in
               // declaration order alongside this array.
               var orderedParameters = GetParameters(methodInfo, parameters);
                  orderedParameters = RecastParameters(methodInfo, orderedParameters, context);
               methodCall            = new MethodCall(callId, methodInfo, orderedParameters);
            }
         }

         return new MethodRequest(callId, methodCall);
      }

      /// <summary>
      /// Builds the argument array in declaration order by name. For Foo(int a, string b) and {b:
      /// "x", a: 1} it yields [1, "x"]. A name that is missing leaves null, and names the method
      /// lacks are ignored.
      /// </summary>
      private static object?[] GetParameters(MethodInfo methodInfo, IDictionary<string, object?> namedParameters)
      {
         var parameterNames = methodInfo.GetParameters().Select(p => p.Name).ToList();
         var parameters     = new object?[parameterNames.Count];

         for (var i = 0; i < parameters.Length; i++)
         {
            object? parameter = null;
            namedParameters.TryGetValue(parameterNames[i]!, out parameter);
            parameters[i]  = parameter;
         }

         return parameters;
      }

      private object?[] RecastParameters(MethodInfo methodInfo, object?[] parameters, DataContext context)
      {
         Type[] parameterTypes = GetParameterTypes(methodInfo);
         // The same array is returned, so any converted values come from RecastObjectArray writing
         // into it.
         serializer.RecastObjectArray(parameterTypes, parameters, context);
         return parameters;
      }

      private static string ToServiceTypeName(MethodCall methodCall)
      {
         Type   serviceType = methodCall.InterfaceType;
         var    remoteUri   = new RemoteUri().WithServiceName(serviceType);
         string name        = remoteUri.ServiceName();
         return name;
      }

      private static Type[] GetParameterTypes(MethodInfo methodInfo)
      {
         var parameters = methodInfo.GetParameters().Select(p => p.ParameterType).ToArray();
         return parameters;
      }
   }
}
