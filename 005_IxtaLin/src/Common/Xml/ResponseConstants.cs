/*
 * XML element names for general success and general error replies, the error code and description
 * elements, "yes" and "no" literals, and codes 0 for success and -1 for unknown.
 */
namespace IxtaLin.Common.Xml
{
    internal static class ResponseConstants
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
