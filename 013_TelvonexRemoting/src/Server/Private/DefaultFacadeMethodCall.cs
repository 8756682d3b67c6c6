/*
 * Gives the abstract method-call record a concrete type and adds nothing to it.
 */
using System.Reflection;

namespace Telvonex.Remoting.Server.Private
{
   internal class DefaultFacadeMethodCall : FacadeMethodCall
   {
      public DefaultFacadeMethodCall(MethodInfo methodInfo, object[] parameters) : base(methodInfo, parameters) { }
   }
}
