using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// Call-id enriched connection context.
    /// </summary>
    internal class RequestContext : ConnectionContext
    {
        /// <summary>
        /// Initializes the context.
        /// </summary>
        internal RequestContext(ConnectionContext context, CallId callId)
            : base(context)
        {
            CallId = callId;
        }

        /// <summary>
        /// The call-id associated with this request.
        /// </summary>
        internal CallId CallId { get; private set; }

        /// <summary>
        /// CallId may be null; string.Concat treats the null result as empty, which leaves a
        /// trailing space after the base text.
        /// </summary>
        public override string ToString() => string.Concat(base.ToString(), " ", CallId?.ToString());
    }
}
