/*
 * Describes the endpoints a remoting endpoint can host. The abstract base carries an optional
 * asynchronous function that takes an IIdentity and returns one. The facade form adds the service
 * type, a factory that produces the object serving calls, and four optional interceptors, each
 * null unless set.
 */
using System;
using System.Security.Principal;
using Microsoft.AspNetCore.Http;
using Telvonex.Remoting.Server.Plugins;

namespace Telvonex.Remoting.Server
{
   public abstract class EndpointRegistration
   {
      public Func<IIdentity, Task<IIdentity>>? IdentityProvider { get; set; }
   }

   public class FacadeEndpointRegistration : EndpointRegistration
   {
      public FacadeEndpointRegistration(Type serviceType, Func<object> instanceProvider)
      {
         ServiceType = serviceType;
         InstanceProvider = instanceProvider;
      }

      public Type ServiceType { get; }

      public Func<object> InstanceProvider { get; }

      public IRemoteCallInterceptor? RemoteCallInterceptor { get; set; }

      public IExceptionInterceptor? ExceptionInterceptor { get; set; }

      public ICallResultInterceptor? CallResultInterceptor { get; set; }

      public IUnsupportedContentTypeInterceptor? UnsupportedContentTypeInterceptor { get; set; }
   }
}
