/*
 * Immutable holder for one lens calibration result: three radial distortion values and an optical
 * center pair, set once through the constructor and read back through properties.
 */
namespace IxtaLin.LensParameters
{
    public class LensParam
    {
        /// <summary>
        /// Arguments map one to one onto the properties of the same name, and no range check is
        /// made.
        /// </summary>
        public LensParam(double radialDistortionX, double radialDistortionY, double radialDistortionZ,
            double opticalCenterX, double opticalCenterY)
        {
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
        }

        public double RadialDistortionX { get; private set; }

        public double RadialDistortionY { get; private set; }

        public double RadialDistortionZ { get; private set; }

        public double OpticalCenterX { get; private set; }

        public double OpticalCenterY { get; private set; }
    }
}
