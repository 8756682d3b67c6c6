/*
 * Holds one static, settable flag shared by all code that reads it.
 */
namespace Telvonex.Remoting
{
   public static class DevelopmentFeatures
   {
      public static bool AllowInsecureGetRequests { get; set; }
   }
}
