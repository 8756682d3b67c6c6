/*
 * Turns the radial distortion response text into a RadialDistortion. The XML is parsed, the first
 * RadialDistortionCoeff element below the root is found in the root's default namespace, and its
 * CoeffX, CoeffY and CoeffZ children are read as invariant-culture doubles. Bad XML, a missing or
 * self-closing coefficient element, and any missing or empty child all become
 * BranenorProtocolException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace IxtaLin.LensParameters.Private
{
    internal class ResponseParserRadialDistortion : IResponseParserRadialDistortion
    {
        /// <summary>
        /// Any XML parse error becomes a BranenorProtocolException; only the first
        /// RadialDistortionCoeff element is used.
        /// </summary>
        public RadialDistortion ParseGetRadialDistortionParamsResponse(string response)
        {
            XElement xml;
            try
            {
                xml = XElement.Parse(response);
            }
            catch(Exception e)
            {
                throw new BranenorProtocolException(
                    string.Format(CultureInfo.InvariantCulture, "Failed to parse xml"), e);
            }
            XNamespace ns = xml.GetDefaultNamespace();
            // Only descendants of the root are searched, so a root that is itself
            // RadialDistortionCoeff is not matched.
            XElement radialDistortionCoeffElement =
                xml.Descendants(ns + "RadialDistortionCoeff").Select(s => s).FirstOrDefault();
            if(radialDistortionCoeffElement == null || radialDistortionCoeffElement.IsEmpty)
            {
                throw new BranenorProtocolException("Failed to parse RadialDistortionCoeff element");
            }
            return GetRadialDistortionValues(ns, radialDistortionCoeffElement);
        }

        private static RadialDistortion GetRadialDistortionValues(XNamespace ns,
            XElement radialDistortionCoeffElement)
        {
            // Element finds direct children only, so coefficients nested one level deeper are
            // treated as missing.
            var xElement = radialDistortionCoeffElement.Element(ns + "CoeffX");
            var yElement = radialDistortionCoeffElement.Element(ns + "CoeffY");
            var zElement = radialDistortionCoeffElement.Element(ns + "CoeffZ");

            // All three children must be present and non-empty. With only two, nothing is parsed
            // and the protocol exception below is thrown.
            if(CheckXmlRadialDistortion(xElement, yElement, zElement))
            {
                // Plain double.Parse with invariant culture: a malformed number throws
                // FormatException, not BranenorProtocolException as in the optical center parser.
                double cX = double.Parse(xElement.Value, CultureInfo.InvariantCulture);
                double cY = double.Parse(yElement.Value, CultureInfo.InvariantCulture);
                double cZ = double.Parse(zElement.Value, CultureInfo.InvariantCulture);
                return new RadialDistortion(cX, cY, cZ);
            }
            throw new BranenorProtocolException("Failed to parse RadialDistortionCoeff element");
        }

        /// <summary>
        /// Value concatenates all text inside an element, so whitespace-only content passes this
        /// check and then fails in double.Parse.
        /// </summary>
        private static bool CheckXmlRadialDistortion(XElement xElement, XElement yElement, XElement zElement)
        {
            return xElement != null && !string.IsNullOrEmpty(xElement.Value) && yElement != null &&
                   !string.IsNullOrEmpty(yElement.Value) && zElement != null &&
                   !string.IsNullOrEmpty(zElement.Value);
        }
    }
}
