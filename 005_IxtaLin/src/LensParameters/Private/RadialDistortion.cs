/*
 * Internal carrier for the three radial distortion values parsed from the device response;
 * LensParamClient copies them unchanged into the matching LensParam properties.
 */
namespace IxtaLin.LensParameters.Private
{
    internal class RadialDistortion
    {
        internal RadialDistortion(double radialDistortionX, double radialDistortionY, double radialDistortionZ)
        {
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
        }

        public double RadialDistortionX { get; private set; }

        public double RadialDistortionY { get; private set; }

        public double RadialDistortionZ { get; private set; }
    }
}
