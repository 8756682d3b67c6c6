/*
 * Turns snapshot options and a video source into the query parameters for the image CGI. Each
 * option is added only when it is set. For example, an options object with nothing set produces at
 * most a camera entry, and none at all for the first video source.
 */
namespace IxtaLin.Image.Private
{
	using System.Collections.Specialized;
	using System.Globalization;

	using Telvonex.Core.Contracts;

	internal class RequestBuilder : IRequestBuilder
	{
		public NameValueCollection MakeCgiParameters(BranenorVideoSource device, SnapshotOptions options)
		{
			Parameter.RequiresNotNull(options);

			var parameters = new NameValueCollection();

			AddResolution(options, parameters);
			AddCameraIndex(device, parameters);
			// These option parameters are added in this fixed sequence after resolution and
			// camera, each under its own key.
			AddParameterValue("clock", options.ShowClockOverlay, parameters);
			AddParameterValue("date", options.ShowDateOverlay, parameters);
			AddParameterValue("overlayimage", options.ShowOverlayImage, parameters);
			AddParameterValue("text", options.ShowTextOverlay, parameters);
			AddParameterValue("overview", options.UseOverview, parameters);
			AddParameterValue("rotation", options.Rotation, parameters);

			return parameters;
		}

		private static void AddResolution(SnapshotOptions options, NameValueCollection parameters)
		{
			if (options.Resolution != null)
			{
				parameters.Add("resolution", options.Resolution);
			}
		}

		private static void AddCameraIndex(BranenorVideoSource device, NameValueCollection parameters)
		{
			// An index of 0 or below adds no camera parameter. A positive index is sent one-based,
			// so index 2 becomes camera=3.
			if (device.VideoSourceIndex > 0)
			{
				parameters.Add("camera", GetCameraIndex(device));
			}
		}
		
		private static string GetCameraIndex(BranenorVideoSource device)
		{
			return (device.VideoSourceIndex + 1).ToString(CultureInfo.InvariantCulture);
		}
		
		private static void AddParameterValue(string parameterName, bool? parameter, NameValueCollection parameters)
		{
			// null leaves the key out entirely; true is sent as "1" and false as "0".
			if (parameter != null)
			{
				parameters.Add(parameterName, GetBoolValue(parameter.Value));
			}
		}
		
		private static void AddParameterValue(string parameterName, string parameter, NameValueCollection parameters)
		{
			// Text values such as rotation are sent exactly as given, with no validation.
			if (parameter != null)
			{
				parameters.Add(parameterName, parameter);
			}
		}
		
		private static string GetBoolValue(bool value)
		{
			return value ? "1" : "0";
		}
	}
}
