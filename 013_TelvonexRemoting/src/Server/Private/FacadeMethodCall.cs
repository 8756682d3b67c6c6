/*
 * Records a facade call as the reflected method and its argument array, both fixed at
 * construction.
 */
using System.Reflection;

namespace Telvonex.Remoting.Server.Private
{
   internal abstract class FacadeMethodCall
   {
      protected FacadeMethodCall(MethodInfo methodInfo, object[] parameters)
      {
         MethodInfo = methodInfo;
         Parameters = parameters;
      }

      public MethodInfo MethodInfo { get; }

      public object[] Parameters { get; }
   }
}
