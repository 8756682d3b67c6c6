using System;

namespace Telvonex.Core.Logging.Private
{
    /// <summary>
    /// Shortens compiler-supplied source paths for log and assertion text. Only a leading prefix is
    /// removed; any other path, including an absolute one from a non-deterministic build, is
    /// returned unchanged.
    /// </summary>
    internal static class SubPathProvider
    {
        /// <summary>
        /// The path prefix present in the deterministic mode. In deterministic mode paths point to the source files
        /// are represented in a virtualized manner, where the root is replaced by <c>/_/</c>.
        /// </summary>
        private const string DeterministicSourcePrefix = "/_/";
        /// <summary>
        /// The path prefix <c>/_/src/</c>, which is stripped as a whole.
        /// </summary>
        const string SrcPrefix = "/_/src/";

        public static string TrimFilePath(string fullPath)
        {
            // The longer prefix must be tested first, since every path starting with /_/src/ also
            // starts with /_/ and would otherwise keep "src/". Example: "/_/src/A/B.cs" becomes
            // "A/B.cs".
            if (fullPath.StartsWith(SrcPrefix, StringComparison.Ordinal))
            {
                fullPath = fullPath.Substring(SrcPrefix.Length);
            }
            else if (fullPath.StartsWith(DeterministicSourcePrefix, StringComparison.Ordinal))
            {
                fullPath = fullPath.Substring(DeterministicSourcePrefix.Length);
            }

            return fullPath;
        }
    }
}
