/*
 * Get-only description of an image overlay: an enabled flag, x and y positions and an image path,
 * which must not be null. RequestBuilder sends these as enabled, xpos, ypos and overlayPath.
 */
using Telvonex.Core.Contracts;

namespace IxtaLin.VideoOutput
{
    public class ImageOverlay
    {
        public ImageOverlay(bool enabled, int xPosition, int yPosition, string imagePath)
        {
            Parameter.RequiresNotNull(imagePath);
            Enabled = enabled;
            XPosition = xPosition;
            YPosition = yPosition;
            ImagePath = imagePath;
        }

        public bool Enabled { get; }

        public int XPosition { get; }

        public int YPosition { get; }

        public string ImagePath { get; }
    }
}
