/*
 * Call identifier; the copy constructor joins the parent's text and a newly built CallId with a
 * colon to form a sub-context id.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Client;

internal class CallId : Id
{
    public CallId(CallId baseContext) : base(ToSubContext(baseContext))
    {
    }

    public CallId() : base((string?)null)
    {
    }

    public CallId(string idText) : base(idText)
    {
    }

    private static string ToSubContext(CallId baseContext)
    {
        return baseContext?.ToString() + ":" + new CallId();
    }
}
