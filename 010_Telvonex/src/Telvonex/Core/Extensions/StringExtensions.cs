namespace Telvonex.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Marks an interpolated text as meant for logs and messages, as <see cref="Text.Txt.I(System.FormattableString)"/>
        /// does; the text has already been formatted, so it is returned as it is.
        /// </summary>
        public static string I(this string text) => text;
    }
}
