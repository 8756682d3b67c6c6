/*
 * Immutable holder for zip stream strength, GOP mode, maximum GOP length and FPS mode; only code
 * in this assembly can create it.
 */
namespace IxtaLin.ZipStream
{
	public class ZipStreamSettings
	{
		internal ZipStreamSettings(Strength strength, GopMode gopMode, int maxGopLength, FpsMode fpsMode)
		{
			Strength = strength;
			GopMode = gopMode;
			MaxGopLength = maxGopLength;
			FpsMode = fpsMode;
		}

		public Strength Strength { get; }

		public GopMode GopMode { get; }

		public int MaxGopLength { get; }

		public FpsMode FpsMode { get; }
	}
}
