/*
 * Declares processing raw snapshot bytes into the image bytes returned.
 */
namespace IxtaLin.Image.Private
{
    internal interface IResponseParser
    {
        byte[] ParseGetImageResponse(byte[] image);
    }
}
