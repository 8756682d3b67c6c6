/*
 * Turns an exception into a two-entry map of its short type name and its message, for error
 * bodies.
 */
namespace Telvonex.Remoting.Server.Private
{
   internal static class ExceptionExtensions
   {
      internal static Dictionary<string, string> ToErrorResponse(this Exception exception)
      {
         return new() { { "Type", exception.GetType().Name }, { "Message", exception.Message } };
      }
   }
}
