/*
 * Holds a center point X, Y with a Height and Width. The constructor rejects a zero or negative
 * height or width through Parameter.Requires before any property is set. X and Y are not checked
 * and may be negative.
 */
namespace IxtaLin.Ptz
{
    using Telvonex.Core.Contracts;

    public class PtzCenterCoordinates
    {
        public PtzCenterCoordinates(int x, int y, int height, int width)
        {
            // Height and width are aspect ratios and should never be 0
            Parameter.Requires(height > 0, $"{nameof(height)} must be greater than 0 but was {{0}}", height);
            Parameter.Requires(width > 0, $"{nameof(width)} must be greater than 0 but was {{0}}", width);

            X = x;
            Y = y;
            Height = height;
            Width = width;
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int Height { get; private set; }

        public int Width { get; private set; }
    }
}
