/*
 * Supplies a single base Uri for the RMR service.
 */
namespace Telvonex.Web.Rmr
{
    public interface IRmrUriProvider
    {
        Uri GetBaseUri();
    }
}
