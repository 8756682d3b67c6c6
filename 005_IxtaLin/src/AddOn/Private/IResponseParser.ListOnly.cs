/*
 * Turns the device's raw reply text into a list-add-ons response object.
 */
namespace IxtaLin.AddOn.Private
{
    internal interface IResponseParser
    {
        ListAllAddOnsResponse ParseListAllAddOnsResponse(string response);
    }
}
