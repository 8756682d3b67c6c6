/*
 * An Id subtype whose constructor that takes a CallId builds a child id from the parent's text, a
 * colon and a fresh CallId, giving for example "parent:child".
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    internal class CallId : Id
    {
        public CallId(CallId baseContext)
            : base(ToSubContext(baseContext))
        {
        }

        public CallId()
            : base()
        {
        }

        public CallId(string idText)
            : base(idText)
        {
        }

        private static string ToSubContext(CallId baseContext)
        {
            return baseContext + ":" + new CallId();
        }
    }
}
