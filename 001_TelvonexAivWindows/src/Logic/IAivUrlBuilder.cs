/*
 * Builds a streaming URL string from address, transport, video format, camera index and
 * compression.
 */
namespace Telvonex.Aiv.Windows.Logic
{
    internal interface IAivUrlBuilder
    {
        string CreateStreamingUrl(string ipAddress, int port, bool isHttps, int fps, string videoCodec, string resolution, int cameraIndex, int compression);
    }
}
