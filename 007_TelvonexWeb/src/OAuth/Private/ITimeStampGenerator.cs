/*
 * Supplies the oauth_timestamp value, which SigningService requests once per signed request.
 */
namespace Telvonex.Web.OAuth.Private
{
    internal interface ITimeStampGenerator
    {
        string GenerateTimeStamp();
    }
}
