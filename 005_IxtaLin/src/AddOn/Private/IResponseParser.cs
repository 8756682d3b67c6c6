/*
 * Turns response text into the listing model or into a typed operation reply.
 */
namespace IxtaLin.Addon.Private
{
    internal interface IResponseParser
    {
        ListAllAddonsResponse ParseListAllAddOnsResponse(string response);

        T ParseAddOnsResponse<T>(string response) where T : AddonResponseBase;
    }
}
