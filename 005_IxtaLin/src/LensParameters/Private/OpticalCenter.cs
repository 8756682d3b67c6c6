/*
 * Internal carrier for the x and y pair produced by the optical center parser and copied into
 * LensParam.
 */
namespace IxtaLin.LensParameters.Private
{
    internal class OpticalCenter
    {
        internal OpticalCenter(double opticalCenterX, double opticalCenterY)
        {
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
        }

        public double OpticalCenterX { get; private set; }

        public double OpticalCenterY { get; private set; }
    }
}
