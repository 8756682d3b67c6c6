/*
 * Immutable set of optional snapshot settings. Every argument defaults to null, and RequestBuilder
 * adds no parameter for a null setting, so new SnapshotOptions() asks for an image without option
 * parameters.
 */
namespace IxtaLin.Image
{
	public class SnapshotOptions
	{
		public SnapshotOptions(
			string resolution = default,
			bool? showTextOverlay = default,
			bool? showDateOverlay = default,
			bool? showClockOverlay = default,
			bool? showOverlayImage = default,
			bool? useOverview = default,
			string rotation = default)
		{
			Resolution = resolution;
			ShowDateOverlay = showDateOverlay;
			ShowTextOverlay = showTextOverlay;
			ShowClockOverlay = showClockOverlay;
			ShowOverlayImage = showOverlayImage;
			UseOverview = useOverview;
			Rotation = rotation;
		}

		public string Resolution { get; }

		public bool? ShowClockOverlay { get; }

		public bool? ShowDateOverlay { get; }

		public bool? ShowOverlayImage { get; }

		public bool? ShowTextOverlay { get; }

		public bool? UseOverview { get; }

		public string Rotation { get; }
	}
}
