/*
 * Builds DispatchProxy-based objects that implement an interface chosen at run time and route
 * every call to an interceptor delegate. The Type-based Create reaches the generic
 * CreateProxyCaller by reflection, because DispatchProxy.Create needs the interface as a type
 * argument. The stateless interceptor overloads wrap their callback so that it ignores state. Each
 * ProxyCaller stores its interceptor, call state and interface type, and passes that state on with
 * every call.
 */
using System.Reflection;
using System;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    public delegate object ProxyInterceptor(MethodInfo methodInfo, object[] parameters);
    public delegate object ProxyInterceptorWithState(MethodInfo methodInfo, object[] parameters, object callState);

    public static class Proxy
    {
        public static TInterface Create<TInterface>(ProxyInterceptor interceptor)
        {
            return (TInterface)Create(typeof(TInterface), interceptor);
        }

        public static object Create(Type interfaceType, ProxyInterceptor interceptor)
        {
            // Adapter that lets both overload families share one path; the state argument is
            // dropped.
            ProxyInterceptorWithState _interceptor = (MethodInfo m, object[] p, object s) => interceptor(m, p);
            return Create(interfaceType, _interceptor, null);
        }

        public static TInterface Create<TInterface>(ProxyInterceptorWithState interceptor, object callState)
        {
            return (TInterface)Create(typeof(TInterface), interceptor, callState);
        }

        public static object Create(Type interfaceType, ProxyInterceptorWithState interceptor, object callState)
        {
            // NonPublic lets GetNestedType find the internal ProxyCaller; interfaceType is used
            // both as the generic argument and as a stored value.
            return typeof(Proxy)
                .GetNestedType(name: "ProxyCaller", bindingAttr: BindingFlags.NonPublic)
                .GetMethod("CreateProxyCaller")
                .MakeGenericMethod([interfaceType])
                .Invoke(obj: null, [interfaceType, interceptor, callState]);
        }

        public static bool IsProxy(object proxyInstance)
        {
            // True only for instances made by these Create methods.
            return proxyInstance is ProxyCaller;
        }

        internal class ProxyCaller : DispatchProxy
        {
            private object state;
            private ProxyInterceptorWithState interceptor;
            private Type interfaceType;

            public static TInterface CreateProxyCaller<TInterface>(Type interfaceType, ProxyInterceptorWithState interceptor, object state)
                where TInterface : class
            {
                // DispatchProxy constructs the ProxyCaller without arguments, so its fields are
                // filled in afterwards, before it is returned.
                var proxy = Create<TInterface, ProxyCaller>() as ProxyCaller;

                proxy.interceptor = interceptor;
                proxy.state = state;
                proxy.interfaceType = interfaceType;

                return proxy as TInterface;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Methods declared on object are answered locally instead of being sent to the
                // interceptor.
                if (targetMethod.DeclaringType == typeof(object))
                {
                    return this.ObjectTypeInterceptor(targetMethod, args);
                }

                return this.interceptor(targetMethod, args, this.state);
            }

            /// <summary>
            /// GetType reports the proxied interface rather than the generated class, and ToString
            /// reports its name; all other object methods run on the proxy itself.
            /// </summary>
            private object ObjectTypeInterceptor(MethodInfo method, object[] parameters)
            {
                if (method.Name == "GetType")
                {
                    return interfaceType;
                }

                if (method.Name == "ToString")
                {
                    return interfaceType.ToString();
                }

                return method.Invoke(this, parameters);
            }
        }
    }
}
