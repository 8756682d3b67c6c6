/*
 * Turns a firmware info XML string into a sequence of products.
 */
namespace Telvonex.Web.FirmwareLegacy.Private
{
    internal interface IFirmwareInfoParser
    {
        IEnumerable<Product> Parse(string firmwareInfoXml);
    }
}
