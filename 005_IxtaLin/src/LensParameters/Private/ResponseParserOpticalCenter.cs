/*
 * Turns the optical center response text into an OpticalCenter. The text is parsed as XML, and the
 * first CoordinateData element below the root is found in the root's default namespace. Its
 * children are read as XCoordinate/YCoordinate or, failing that, as R/Theta in degrees, which are
 * converted to x and y. Bad XML, missing children and unparsable numbers all surface as
 * BranenorProtocolException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace IxtaLin.LensParameters.Private
{
    internal class ResponseParserOpticalCenter : IResponseParserOpticalCenter
    {
        /// <summary>
        /// Any XML parse error becomes a BranenorProtocolException; only the first CoordinateData
        /// element in the document is used.
        /// </summary>
        public OpticalCenter ParseGetOpticalCenterParamsResponse(string response)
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
            // Child names are looked up in the root's default namespace. When there is no default
            // namespace this is the empty namespace, so plain unqualified names match.
            XNamespace ns = xml.GetDefaultNamespace();
            // Descendants searches below the root only, so the root element itself is never taken
            // as CoordinateData.
            XElement coordinateDataElement =
                xml.Descendants(ns + "CoordinateData").Select(s => s).FirstOrDefault();
            // IsEmpty is true only for a self-closing element. <CoordinateData></CoordinateData>
            // passes here and fails later in GetOpticalCenterValues if its children are missing.
            if(coordinateDataElement == null || coordinateDataElement.IsEmpty)
            {
                throw new BranenorProtocolException("Failed to parse CoordinateData element");
            }
            return GetOpticalCenterValues(ns, coordinateDataElement);
        }

        private static OpticalCenter GetOpticalCenterValues(XNamespace ns, XElement coordDataElement)
        {
            double coordX, coordY;
            // Cartesian values win when X and Y are both present and non-empty. If either is
            // missing, the polar pair is tried instead.
            if(IsCartesianCoordinates(ns, coordDataElement, out coordX, out coordY))
            {
                return new OpticalCenter(coordX, coordY);
            }
            double r, theta;
            if(IsPolarCoordinates(ns, coordDataElement, out r, out theta))
            {
                return PolarToCartesianCoordinates(r, theta);
            }
            throw new BranenorProtocolException("Failed to parse CoordinateData element");
        }

        private static bool IsPolarCoordinates(XNamespace ns, XElement coordDataElement, out double r, out double theta)
        {
            var rElement = coordDataElement.Element(ns + "R");
            var thetaElement = coordDataElement.Element(ns + "Theta");
            if(rElement == null || string.IsNullOrEmpty(rElement.Value) || thetaElement == null ||
                string.IsNullOrEmpty(thetaElement.Value))
            {
                r = 0;
                theta = 0;
                return false;
            }

            r = ParseValue(rElement.Value);
            theta = ParseValue(thetaElement.Value);
            return true;
        }

        private static bool IsCartesianCoordinates(XNamespace ns, XElement coordDataElement, out double coordinateX,
            out double coordinateY)
        {
            var xElement = coordDataElement.Element(ns + "XCoordinate");
            var yElement = coordDataElement.Element(ns + "YCoordinate");
            if(xElement == null || string.IsNullOrEmpty(xElement.Value) || yElement == null ||
                string.IsNullOrEmpty(yElement.Value))
            {
                coordinateX = 0;
                coordinateY = 0;
                return false;
            }

            coordinateX = ParseValue(xElement.Value);
            coordinateY = ParseValue(yElement.Value);
            return true;
        }

        private static OpticalCenter PolarToCartesianCoordinates(double r, double thetaCoord)
        {
            // Theta is taken in degrees. For r=10 and theta=60, x = 10·cos(π/3) = 5 and y ≈ 8.66.
            // Theta=90 leaves x as a tiny nonzero value rather than exactly 0.
            double coordX = r * Math.Cos(thetaCoord*Math.PI/180);
            double coordY = r * Math.Sin(thetaCoord*Math.PI/180);

            return new OpticalCenter(coordX, coordY);
        }

        private static double ParseValue(string value)
        {
            double result;
            // NumberStyles.Any with the invariant culture accepts forms such as "1,000.5"
            // (1000.5), "1e-3" or "(2)" (−2). Anything else becomes BranenorProtocolException
            // quoting the raw text.
            if(!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                throw new BranenorProtocolException(
                    string.Format(CultureInfo.InvariantCulture, "Failed to parse coeffvalue: {0}", value));
            }

            return result;
        }
    }
}
