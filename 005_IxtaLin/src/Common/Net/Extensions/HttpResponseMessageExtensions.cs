namespace IxtaLin.Common.Net.Extensions
{
    using System;
    using System.Net.Http;
    using System.Text;

    /// <summary>
    /// Repairs of content headers as devices send them.
    /// </summary>
    internal static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// Unquotes a quoted charset (charset="UTF-8") and drops a charset that .NET does not know.
        /// </summary>
        public static HttpResponseMessage CorrectAndAdjustContentType(this HttpResponseMessage httpResponseMessage)
        {
            var contentType = httpResponseMessage?.Content?.Headers.ContentType;
            if (contentType?.CharSet == null)
            {
                return httpResponseMessage;
            }

            string charSet = contentType.CharSet.Trim('"', '\'', ' ');
            try
            {
                Encoding.GetEncoding(charSet.Equals("utf8", StringComparison.OrdinalIgnoreCase) ? "utf-8" : charSet);
                contentType.CharSet = charSet;
            }
            catch (ArgumentException)
            {
                contentType.CharSet = null;
            }

            return httpResponseMessage;
        }

        /// <summary>
        /// Writes the charset "utf8" as "utf-8".
        /// </summary>
        public static HttpResponseMessage AdjustUtf8Header(this HttpResponseMessage httpResponseMessage)
        {
            var contentType = httpResponseMessage?.Content?.Headers.ContentType;
            if (contentType?.CharSet != null && contentType.CharSet.Equals("utf8", StringComparison.OrdinalIgnoreCase))
            {
                contentType.CharSet = "utf-8";
            }

            return httpResponseMessage;
        }
    }
}
