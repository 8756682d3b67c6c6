/*
 * Empty reply types: the client reads only whether a call returned an error.
 */
namespace IxtaLin.RemoteService.Private
{
    internal class SetConfigResponse
    {
    }

    internal class SetProxyResponse
    {
    }
}
