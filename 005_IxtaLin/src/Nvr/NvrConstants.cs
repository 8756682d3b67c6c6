/*
 * Element names, yes/no strings and result codes for NVR XML replies: 0 means success, -1 an error
 * code that was not an integer.
 */
namespace IxtaLin.Nvr
{
	internal static class NvrConstants
	{
		public const string GeneralSuccessElement = "GeneralSuccess";
		public const string ErrorElement = "GeneralError";
		public const string ErrorCodeElement = "ErrorCode";
		public const string ErrorDescriptionElement = "Description";

		public const string No = "no";
		public const string Yes = "yes";

		public const int SuccessCode = 0;

		public const int UnknownErrorCode = -1;
	}
}
