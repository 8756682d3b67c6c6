using Microsoft.Win32;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    /// <summary>
    /// Opens and creates registry keys from path segments (Windows only: the registry throws elsewhere).
    /// </summary>
    internal static class SwiftRegistryHelper
    {
        /// <summary>
        /// Whether keys may be created and written; false opens them read-only.
        /// </summary>
        public static bool IsWritable { get; private set; }

        public static void Initialize(bool writable)
        {
            IsWritable = writable;
        }

        public static RegistryKey CreateRegistryKey(RegistryHive hive, RegistryView view, string[] pathSegments)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            {
                return IsWritable
                    ? baseKey.CreateSubKey(string.Join("\\", pathSegments), true)
                    : baseKey.OpenSubKey(string.Join("\\", pathSegments), false);
            }
        }

        public static RegistryKey OpenRegistryKey(RegistryHive hive, RegistryView view, string[] pathSegments, bool writable)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            {
                return baseKey.OpenSubKey(string.Join("\\", pathSegments), writable && IsWritable);
            }
        }
    }
}
