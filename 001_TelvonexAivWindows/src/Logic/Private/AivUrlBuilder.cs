/*
 * Builds the streaming URL for a camera from its address, port, protocol choice and video
 * settings, after checking each input.
 */
using System;
using Telvonex.Core.Contracts;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    internal class AivUrlBuilder : IAivUrlBuilder
    {
        private const string TelvonexHttpStreamingPrefix = "axrtsphttp://";
        private const string TelvonexHttpsStreamingPrefix = "axrtsphttps://";
        private const string StreamingSuffix = "/telvonex-media/media.amp";
        private const string FpsUrlString = "?fps=";
        private const string VideoCodecUrlString = "&videocodec=";
        private const string ResolutionUrlString = "&resolution=";
        private const string CompressionUrlString = "&compression=";
        private const string CameraUrlString = "&camera=";

        public string CreateStreamingUrl(
            string ipAddress,
            int port,
            bool isHttps,
            int fps,
            string videoCodec,
            string resolution,
            int cameraIndex,
            int compression)
        {
            // Guards run before any text is built: the address must have content, fps may be 0,
            // compression and cameraIndex must be at least 1, and port must lie in 1 to 65535.
            Parameter.RequiresNotNullOrWhiteSpace(ipAddress);
            Parameter.Requires<int>(
                fps >= 0,
                "FPS must not be negative but was {0}",
                fps);
            Parameter.RequiresNotNull(videoCodec);
            Parameter.RequiresNotNull(resolution);
            Parameter.Requires<int>(
                compression > 0,
                "Compression must be greater than 0 but was {0}",
                compression);
            Parameter.Requires<int>(
                cameraIndex > 0,
                "cameraIndex must be greater than 0 but was {0}",
                cameraIndex);
            Parameter.Requires<int>(
                port >= 1 && port <= 65535,
                "Invalid port: {0}",
                port);

            // Dots are removed from the codec name, so "H.264" becomes "H264".
            videoCodec = videoCodec.Replace(".", string.Empty, StringComparison.OrdinalIgnoreCase);

            // Parts follow a fixed order: the scheme prefix chosen by isHttps, the address, a
            // colon and port, the media path, then fps after "?", and videocodec, resolution,
            // camera and compression after "&", each value appended as given.
            return (isHttps ? TelvonexHttpsStreamingPrefix : TelvonexHttpStreamingPrefix) +
                   ipAddress +
                   string.Format(":{0}", port) +
                   StreamingSuffix +
                   FpsUrlString + fps +
                   VideoCodecUrlString + videoCodec +
                   ResolutionUrlString + resolution +
                   CameraUrlString + cameraIndex +
                   CompressionUrlString + compression;
        }
    }
}
