namespace IxtaLin.Common.Net.Extensions
{
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// HttpContent helpers.
    /// </summary>
    internal static class HttpContentExtensions
    {
        /// <summary>
        /// Reads the content as text; a charset that .NET does not know is read as UTF-8 instead of failing.
        /// </summary>
        public static async Task<string> ReadAsSafeStringAsync(this HttpContent content, CancellationToken ct = default)
        {
            if (content == null)
            {
                return string.Empty;
            }

            try
            {
                return await content.ReadAsStringAsync(ct).ConfigureAwait(false);
            }
            catch (InvalidOperationException)
            {
                byte[] bytes = await content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                return Encoding.UTF8.GetString(bytes);
            }
        }
    }
}
