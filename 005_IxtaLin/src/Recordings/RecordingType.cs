using System.Reflection;

namespace IxtaLin.Recordings
{
	/// <summary>
	/// Names are kept for mapping to the type strings; Unknown is the default.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public enum RecordingType
	{
		/// <summary>
		/// The recording type is unknown.
		/// </summary>
		Unknown,
		Continuous,
		Scheduled,
		Triggered
	}
}
