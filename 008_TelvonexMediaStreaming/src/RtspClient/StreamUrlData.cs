using System;
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.MediaStreaming.RtspClient
{
    /// <summary>
    /// Class to store stream index and stream url.
    /// </summary>
    internal class StreamUrlData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamUrlData"/> class.
        /// </summary>
        /// <param name="index">An enumerable index.</param>
        /// <param name="url">The url to register.</param>
        public StreamUrlData(int index, Uri url)
        {
            Index = index;
            Url = url;
        }

        /// <summary>
        /// Gets the enumerable index.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the url.
        /// </summary>
        public Uri Url { get; }

        /// <summary>
        /// Gets the url from the control attribute value.
        /// </summary>
        [SuppressMessage(
            "Naming",
            "RCS1032:Use Environment.NewLine.",
            Justification = "Uses manually url line end.")]
        internal static Uri GetControlUrl(Uri baseUrl, string controlAttributeValue)
        {
            // "*" means the control address is the base URL itself.
            if (controlAttributeValue == "*")
            {
                // Use the base url.
                return baseUrl;
            }

            // An absolute control value replaces the base URL. Anything else is treated as
            // relative and appended.
            if (!Uri.TryCreate(controlAttributeValue, UriKind.Absolute, out Uri result))
            {
                // If the parsing failed, append the control attribute value to base url.
                return new Uri(AppendControlAttributeToBaseUrl(controlAttributeValue, baseUrl));
            }

            return result;
        }

        /// <summary>
        /// The control attribute should have the same type as the base url. We know that the base url is absolute.
        /// </summary>
        [SuppressMessage(
            "Naming",
            "RCS1032:Use Environment.NewLine.",
            Justification = "Uses manually url line end.")]
        private static string AppendControlAttributeToBaseUrl(string controlAttributeValue, Uri baseUrl)
        {
            string result = baseUrl.ToString();

            // If the string ends with a /, no extra seperator needed.
            bool seperatorNeeded = true;
            if (baseUrl.AbsoluteUri.EndsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                seperatorNeeded = false;
            }
            else if (controlAttributeValue.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                // If control attribute starts with a /, no extra seperator needed.
                seperatorNeeded = false;
            }

            if (seperatorNeeded)
            {
                result += "/";
            }

            result += controlAttributeValue;
            return result;
        }
    }
}
