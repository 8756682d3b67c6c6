/*
 * Holds the regular expressions and substitution strings used to read param.cgi replies. One
 * pattern pulls name and value pairs out of list replies, and another pulls failed names out of
 * set replies. The ${...} strings are passed to Match.Result to read the named groups. The shared
 * options make ^ match at each line start and ignore case.
 */
using System.Text.RegularExpressions;

namespace IxtaLin.Param.Private
{
    internal static class BranenorResponseRegex
    {
        #region Static Fields

        private const RegexOptions ResponseRegexOptions =
            RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant |
            RegexOptions.Compiled;

        #endregion Static Fields

        #region Fields

        /// <summary>
        /// Example: for the line Error setting 'root.A.B' to 'x', invalidParam is A.B and value is
        /// x.
        /// </summary>
        internal const string SetParameterInvalidResponsePattern =
            @"^.*error.*'(root\.)?(?<invalidParam>.*)'.*'(?<value>.*)'";

        /// <summary>
        /// Example: root.Image.Resolution=640x480 followed by a newline yields param
        /// Image.Resolution and value 640x480, with the root. prefix dropped; a line with no
        /// trailing newline does not match.
        /// </summary>
        internal const string GetParameterRegResponsePattern = @"^(root\.)?(?<param>[^=\s]*)=(?<value>.*[^\r\n])?\n";
        internal const string InvalidResponseParameterName = "${invalidParam}";

        internal const string GetParameterInvalidResponsePattern =
            @"^.*error.*'(root\.)?(?<invalidParam>.*)'.*'(?<value>.*)'";

        internal static readonly Regex GetParameterExp = new Regex(GetParameterRegResponsePattern,
            ResponseRegexOptions);

        internal static readonly Regex SetInvalidParameterExp = new Regex(SetParameterInvalidResponsePattern,
            ResponseRegexOptions);

        internal const string NameMatchPattern = "${param}";
        internal const string ValueMatchPattern = "${value}";

        #endregion Fields
    }
}
