/*
 * Converts a path on a mapped network drive into its UNC form by asking WMI for the drive's
 * provider name. TryResolveUnc first filters the input: empty, already UNC, missing directory and
 * relative paths. IsNetworkDrive then checks the drive type through Win32_LogicalDisk before the
 * drive prefix is swapped for the share path. uncPath is an empty string on every false result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;

namespace Telvonex.UI.UncResolver
{
    /// <summary>
    /// UNC resolver service.
    /// </summary>
    public static class UniversalNamingConventionResolverService
    {
        /// <summary>
        /// Tries to resolve the UNC path.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="uncPath">UNC path.</param>
        /// <returns><c>true</c> if the UNC path was resolved; otherwise <c>false</c>.</returns>
        public static bool TryResolveUnc(string path, out string uncPath)
        {
            uncPath = string.Empty;
            if (string.IsNullOrEmpty(path))
                return false;

            // Input that is already in UNC form is returned unchanged, without checking that it
            // exists.
            if (IsNetworkPath(path))
            {
                Log.Debug("The path is already in UNC form");
                uncPath = path;
                return true;
            }

            if (!Directory.Exists(path))
            {
                Log.Debug($"The path {path} does not exist.");
                return false;
            }

            if (!Path.IsPathRooted(path))
            {
                Log.Debug("Relative paths are not supported.");
                return false;
            }

            try
            {
                // Example: for "Z:\Reports\Q1", GetDriveLetter gives "Z:", WMI reports a
                // ProviderName such as \\server\share, and the result is
                // "\\server\share\Reports\Q1". Only ManagementException is caught; other
                // exceptions reach the caller.
                var driveLetter = GetDriveLetter(path);

                if (!IsNetworkDrive(driveLetter))
                    return false;

                using (var networkDrive = new ManagementObject())
                {
                    networkDrive.Path =
                        new ManagementPath(string.Format(CultureInfo.InvariantCulture, "Win32_LogicalDisk='{0}'", driveLetter));

                    var unc = Convert.ToString(networkDrive["ProviderName"], CultureInfo.InvariantCulture);

                    uncPath = path.Replace(driveLetter, unc, StringComparison.Ordinal);

                    return true;
                }
            }
            catch (ManagementException exception)
            {
                Log.Warn($"Failed to resolve the unc path: {exception}");
                return false;
            }
        }

        private static bool IsNetworkPath(string path)
        {
            // Matches two leading backslashes followed by a server segment, a backslash and a
            // share segment, so "\\server" alone is not treated as UNC.
            const string networkPathPattern = @"^\\\\[^\\]+\\[^\\]+";
            return Regex.IsMatch(path, networkPathPattern);
        }

        private static string GetDriveLetter(string path)
        {
            // Strips separators from the root, turning "Z:\" into "Z:", the form used as the
            // Win32_LogicalDisk key.
            return Directory.GetDirectoryRoot(path).Replace(Path.DirectorySeparatorChar.ToString(), "", StringComparison.Ordinal);
        }

        private static bool IsNetworkDrive(string driveLetter)
        {
            if (string.IsNullOrEmpty(driveLetter))
                return false;

            if (!Directory.Exists(driveLetter))
                return false;

            if (!Path.IsPathRooted(driveLetter))
                return false;

            using (var networkDrive = new ManagementObject())
            {
                networkDrive.Path =
                    new ManagementPath(string.Format(CultureInfo.InvariantCulture, "Win32_LogicalDisk='{0}'", driveLetter));
                    
                // DriveType 4 is the Win32_LogicalDisk value for a network drive; local, removable
                // and other drive types return false.
                var driveType = (uint)networkDrive["DriveType"];

                return driveType == 4;
            }
        }
    }
}
