/*
 * Log verbosity levels numbered like FFmpeg's AV_LOG values; lower means quieter.
 */
namespace Telvonex.FfmpegMediaStreaming
{
	public enum AvLogLevel
	{
		Debug = 48,
		Error = 16,
		Fatal = 8,
		Info = 32,
		Panic = 0,
		Quiet = -8,
		Trace = 56,
		Verbose = 40,
		Warning = 24
	}
}
