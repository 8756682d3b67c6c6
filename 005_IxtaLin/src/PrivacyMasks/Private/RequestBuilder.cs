/*
 * Builds the query field collections that the privacy mask client sends to the CGI. Device-level
 * methods send only action or query and a name, while video-source methods start with imagesource
 * and then append zoomlowlimit, imageresolution and imagerotation only when those values are set.
 * Numbers are written with invariant formatting so the query text does not change with the current
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using IxtaLin.PrivacyMasks.Parameters;

namespace IxtaLin.PrivacyMasks.Private
{
	internal class RequestBuilder : IRequestBuilder
	{
		public NameValueCollection CreateAddPrivacyMaskParameters(PrivacyMask privacyMask)
		{
			// PtPolygon is passed through unchanged; this builder does not format or check the
			// point-polygon text.
			var parameters = new NameValueCollection
			{
				{ "action", "add" },
				{ "name", privacyMask.Name },
				{ "ptpolygon", privacyMask.PtPolygon },
			};

			// Without a value the zoomlowlimit field is left out entirely instead of being sent
			// empty.
			if (privacyMask.ZoomLowLimit.HasValue)
			{
				parameters.Add("zoomlowlimit", privacyMask.ZoomLowLimit.Value.ToString(NumberFormatInfo.InvariantInfo));
			}

			return parameters;
		}

		public NameValueCollection CreateAddPrivacyMaskParameters(
			BranenorVideoSource videoSource,
			PixelBasedPrivacyMaskParameter privacyMask,
			ResolutionParameter resolution,
			RotationParameter rotation)
		{
			// The pxpolygon field joins the points with colons, e.g. points (10,20), (30,40) and
			// (50,60) become "10,20:30,40:50,60".
			var parameters = new NameValueCollection
			{
				{ "imagesource", videoSource.VideoSourceIndex.ToString(NumberFormatInfo.InvariantInfo) },
                { "action", "add" },
				{ "name", privacyMask.Name },
                { "pxpolygon", ConvertToStringParameter(privacyMask.PolygonPoints) }
			};

			if (privacyMask.ZoomLowLimit.HasValue)
			{
				parameters.Add("zoomlowlimit", privacyMask.ZoomLowLimit.Value.ToString(NumberFormatInfo.InvariantInfo));
			}

            if (resolution != null)
            {
                // A resolution of width 1920 and height 1080 is written as "1920x1080".
                parameters.Add("imageresolution", string.Format(NumberFormatInfo.InvariantInfo, "{0}x{1}", resolution.Width, resolution.Height));
            }

            // Undefined is the "not set" marker; checking it first keeps ConvertToStringParameter
            // from throwing for it.
            if (rotation != RotationParameter.Undefined)
            {
                parameters.Add("imagerotation", ConvertToStringParameter(rotation));
            }

			return parameters;
		}

		public NameValueCollection CreateUpdatePrivacyMaskParameters(
			BranenorVideoSource videoSource,
			PixelBasedPrivacyMaskParameter privacyMask,
			ResolutionParameter resolution,
			RotationParameter rotation)
		{
			// Keep these fields in step with the pixel-based add: the two differ only in the
			// action value.
			var parameters = new NameValueCollection()
            {
                { "imagesource", videoSource.VideoSourceIndex.ToString(NumberFormatInfo.InvariantInfo) },
                { "action", "update" },
                { "name", privacyMask.Name },
                { "pxpolygon", ConvertToStringParameter(privacyMask.PolygonPoints) }
            };

			if (privacyMask.ZoomLowLimit.HasValue)
			{
				parameters.Add("zoomlowlimit", privacyMask.ZoomLowLimit.Value.ToString(NumberFormatInfo.InvariantInfo));
			}

			if (resolution != null)
			{
				parameters.Add("imageresolution", string.Format(NumberFormatInfo.InvariantInfo, "{0}x{1}", resolution.Width, resolution.Height));
			}

			if (rotation != RotationParameter.Undefined)
			{
				parameters.Add("imagerotation", ConvertToStringParameter(rotation));
			}

			return parameters;
		}

		/// <summary>
		/// Without imagesource the request addresses the device as a whole.
		/// </summary>
		public NameValueCollection CreateRemovePrivacyMaskParameters(string name)
		{
			return new NameValueCollection
			{
				{ "action", "remove" },
				{ "name", name },
			};
		}

		public NameValueCollection CreateRemovePrivacyMaskParameters(BranenorVideoSource videoSource, string name)
		{
			return new NameValueCollection
			{
				{ "imagesource", videoSource.VideoSourceIndex.ToString(NumberFormatInfo.InvariantInfo) },
                { "action", "remove" },
				{ "name", name },
			};
		}

		public NameValueCollection CreateListPrivacyMaskParameters()
		{
			return new NameValueCollection
			{
				{ "query", "list" },
			};
		}

		public NameValueCollection CreateListPixelBasedPrivacyMaskParameters(
			BranenorVideoSource videoSource,
			ResolutionParameter resolution,
			RotationParameter rotation)
		{
			// The listing needs no name; resolution and rotation below are optional as in add and
			// update.
			var parameters = new NameValueCollection
			{
				{ "imagesource", videoSource.VideoSourceIndex.ToString(NumberFormatInfo.InvariantInfo) },
                { "query", "listpxjson" },
			};

            if (resolution != null)
            {
                parameters.Add("imageresolution", string.Format(NumberFormatInfo.InvariantInfo, "{0}x{1}", resolution.Width, resolution.Height));
            }

            if (rotation != RotationParameter.Undefined)
            {
                parameters.Add("imagerotation", ConvertToStringParameter(rotation));
            }

            return parameters;
		}

        /// <summary>
        /// An empty sequence gives an empty string, and invariant formatting keeps any fractional
        /// coordinate from using a comma that would clash with the separators.
        /// </summary>
        private static string ConvertToStringParameter(IEnumerable<Position> positions)
        {
            return string.Join(
                ":",
                positions.Select(p => string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y)));
        }

        /// <summary>
        /// Maps the four rotations to their degree text; Undefined or any other value throws
        /// ArgumentOutOfRangeException, so callers test for Undefined before calling.
        /// </summary>
        private static string ConvertToStringParameter(RotationParameter parameter)
        {
            switch (parameter)
            {
                case RotationParameter.Degree0:
                    return "0";
                case RotationParameter.Degree90:
                    return "90";
                case RotationParameter.Degree180:
                    return "180";
                case RotationParameter.Degree270:
                    return "270";
                default:
                    throw new ArgumentOutOfRangeException(nameof(parameter));
            }
        }
	}
}
