using JetBrains.Annotations;

namespace IxtaLin.Recordings.Private
{
	/// <summary>
	/// Do not rename these to make Obfuscar work.
	/// </summary>
	[PublicAPI]
	internal static class RecordingStatusStrings
	{
		/// <summary>
		/// Upper-case status values as the device sends them; they map to RecordingStatus.
		/// </summary>
		internal const string Completed = "COMPLETED";
		internal const string Recording = "RECORDING";
		internal const string Initiated = "INITIATED";
		internal const string Unknown   = "UNKNOWN";
	}
}
