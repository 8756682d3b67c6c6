using System.Globalization;

namespace Telvonex.Core.Contracts.Private
{
    /// <summary>
    /// Builds the text of a failed check: the trimmed source path, the line and the member, then the message,
    /// as in "A/B.cs(12), Run: x".
    /// </summary>
    internal static class ContractMessage
    {
        public static string Create(string sourceFilePath, int sourceLineNumber, string memberName, string format, params object[] args)
        {
            var trimmedFilePath = Logging.Private.SubPathProvider.TrimFilePath(sourceFilePath ?? "");
            var message = args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            return string.Format(CultureInfo.InvariantCulture, "{0}({1}), {2}: {3}", trimmedFilePath, sourceLineNumber, memberName, message);
        }
    }
}
