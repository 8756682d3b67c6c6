/*
 * Parses a radial distortion reply. The XML text is loaded, and every CoefficientData element
 * anywhere in it, within the root's default namespace, is collected. Then C1, C2 and C3 are each
 * looked up by their CoeffName child, and the matching CoeffValue text is converted to double.
 */
namespace IxtaLin.LensParameters.Private
{
	using System;
	using System.Globalization;
	using System.Linq;

	using IxtaLin;

	/// <summary>
	/// Reads the three radial distortion coefficients C1, C2 and C3 from the device's XML reply and
	/// turns every malformed or missing piece into a BranenorProtocolException.
	/// </summary>
	internal class ResponseParserRadialDistortion : IResponseParserRadialDistortion
	{
		public RadialDistortion ParseGetRadialDistortionParamsResponse(string response)
		{
			System.Xml.Linq.XElement responseXml;
			try
			{
				responseXml = System.Xml.Linq.XElement.Parse(response);
			}
			catch (Exception exception)
			{
				// Any load failure, including a null response, is rethrown as a protocol exception
				// with the original as the inner exception.
				throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse xml"), exception);
			}

			// All names below are resolved in the root's default namespace. Without an xmlns on
			// the root, this is the empty namespace.
			var defaultNamespace = responseXml.GetDefaultNamespace();
			var coefficientData = responseXml.Descendants(defaultNamespace + "CoefficientData").Select(s => s);
			if (coefficientData == null || !coefficientData.Any())
			{
				throw new BranenorProtocolException("Failed to parse CoefficientData element", default);
			}

			var c1 = GetCoeffValue("C1", defaultNamespace, coefficientData);
			var c2 = GetCoeffValue("C2", defaultNamespace, coefficientData);
			var c3 = GetCoeffValue("C3", defaultNamespace, coefficientData);
			return new RadialDistortion(c1, c2, c3);
		}

		private static double GetCoeffValue(string coeffName, System.Xml.Linq.XNamespace ns, System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> coeffDataElements)
		{
			// The first CoefficientData whose CoeffName text equals the name exactly, case
			// included, wins. Later duplicates are ignored, and entries without a CoeffName are
			// skipped.
			var element = coeffDataElements.FirstOrDefault(x =>
			{
				var coeffNameEl = x.Element(ns + "CoeffName");
				if (coeffNameEl == null)
				{
					return false;
				}

				return coeffNameEl.Value == coeffName;
			});
			if (element == null)
			{
				throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to find xml node: {0}", coeffName), default);
			}

			return ParseValue(GetElementValue(ns, element));
		}

		private static string GetElementValue(System.Xml.Linq.XNamespace ns, System.Xml.Linq.XElement element)
		{
			// A missing or empty CoeffValue throws, so a coefficient is never silently read as
			// zero.
			var elementValue = element.Element(ns + "CoeffValue");
			if (elementValue == null || string.IsNullOrEmpty(elementValue.Value))
			{
				throw new BranenorProtocolException(string.Format(
					CultureInfo.InvariantCulture,
					"Failed to parse xml node CoeffValue"),
					default);
			}

			return elementValue.Value;
		}

		private static double ParseValue(string value)
		{
			// NumberStyles.Any with the invariant culture accepts text such as " -1.25E-3 ", but
			// it reads a comma as a thousands separator, so "0,5" becomes 5.
			if (!double.TryParse(
				value,
				NumberStyles.Any,
				CultureInfo.InvariantCulture,
				out var coeffValue))
			{
				throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse coeffvalue: {0}", value), default);
			}

			return coeffValue;
		}
	}
}
