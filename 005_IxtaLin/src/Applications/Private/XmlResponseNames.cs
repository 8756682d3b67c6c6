/*
 * String constants for names found in XML replies: reply, result, ok, error, message and type.
 */
namespace IxtaLin.Applications.Private
{
    internal static class XmlResponseNames
    {
        public const string Reply = "reply";
        public const string Result = "result";
        public const string Ok = "ok";
        public const string Error = "error";
        public const string Message = "message";
        public const string Type = "type";
    }
}
