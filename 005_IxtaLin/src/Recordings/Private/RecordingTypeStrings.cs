using JetBrains.Annotations;

namespace IxtaLin.Recordings.Private
{
	/// <summary>
	/// Do not rename these to make Obfuscar work.
	/// </summary>
	[PublicAPI]
	internal static class RecordingTypeStrings
	{
		/// <summary>
		/// Device values for the recording type; compared against the XML text.
		/// </summary>
		internal const string Triggered  = "TRIGGERED";
		internal const string Scheduled  = "SCHEDULED";
		internal const string Continuous = "CONTINUOUS";
	}
}
