/*
 * Reads and writes the values of one registry key, which may be null. Reads treat a missing key or
 * value as null or as the given default. Integer and boolean reads accept either DWORDs or text
 * and throw on anything else. Writes store integers and booleans as DWORDs and other values as
 * strings, so they read back through the same getters. A missing key makes writes throw.
 * DeleteRootKey removes the key's whole tree by reopening it from its hive, and Dispose closes the
 * key only when this accessor owns it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    /// <summary>
    /// Reads and writes the values of one registry key; a value address is a value name. Integers and booleans are
    /// stored as DWORDs, strings as strings.
    /// </summary>
    internal sealed class SwiftRegistryAccessor : ISwiftRegistryAccessor, IDisposable
    {
        private readonly RegistryKey registryKey;
        private readonly bool ownsRegistryKey;

        /// <param name="registryKey">The key; null when it doesn't exist, which reads as empty.</param>
        /// <param name="ownsRegistryKey">Whether Dispose closes the key.</param>
        public SwiftRegistryAccessor(RegistryKey registryKey, bool ownsRegistryKey)
        {
            this.registryKey = registryKey;
            this.ownsRegistryKey = ownsRegistryKey;
        }

        /// <summary>
        /// Any stored value kind is returned as text; for example, a DWORD 5 reads as "5".
        /// </summary>
        public string GetString(string valueAddress) => GetValue(valueAddress)?.ToString();

        public int? GetInteger(string valueAddress)
        {
            var value = GetValue(valueAddress);
            switch (value)
            {
                case null:
                    return null;
                case int number:
                    return number;
                case string text when int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number):
                    return number;
                default:
                    // Other value kinds, such as a QWORD or the text "abc", throw rather than read
                    // as missing.
                    throw new InvalidRegistryValueException($"Registry value '{valueAddress}' is not an integer: {value}");
            }
        }

        public bool? GetBoolean(string valueAddress)
        {
            var value = GetValue(valueAddress);
            switch (value)
            {
                case null:
                    return null;
                case int number:
                    return number != 0;
                // Text is parsed as "true" or "false" in any case first, then as a number, where
                // any non-zero value is true. For example, "1" is true and "0" is false.
                case string text when bool.TryParse(text, out var flag):
                    return flag;
                case string text when int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number):
                    return number != 0;
                default:
                    throw new InvalidRegistryValueException($"Registry value '{valueAddress}' is not a boolean: {value}");
            }
        }

        /// <summary>
        /// Defaults apply only to missing values; an unreadable value still throws from the inner
        /// getter.
        /// </summary>
        public string GetString(string valueAddress, string defaultValue) => GetString(valueAddress) ?? defaultValue;

        public int GetInteger(string valueAddress, int defaultValue) => GetInteger(valueAddress) ?? defaultValue;

        public bool GetBoolean(string valueAddress, bool defaultValue) => GetBoolean(valueAddress) ?? defaultValue;

        /// <summary>
        /// Returns raw values as the registry gives them, and an empty dictionary when the key is
        /// missing.
        /// </summary>
        public IDictionary<string, object> GetAllSubValues()
        {
            return registryKey == null
                ? new Dictionary<string, object>()
                : registryKey.GetValueNames().ToDictionary(name => name, name => registryKey.GetValue(name));
        }

        public void Set(string valueAddress, string value) => SetValue(valueAddress, value, RegistryValueKind.String);

        public void Set(string valueAddress, int value) => SetValue(valueAddress, value, RegistryValueKind.DWord);

        /// <summary>
        /// Stored as 1 or 0, which GetBoolean reads back through its int case.
        /// </summary>
        public void Set(string valueAddress, bool value) => SetValue(valueAddress, value ? 1 : 0, RegistryValueKind.DWord);

        public void Set(IDictionary<string, object> values)
        {
            foreach (var pair in values)
            {
                switch (pair.Value)
                {
                    case int number:
                        Set(pair.Key, number);
                        break;
                    case bool flag:
                        Set(pair.Key, flag);
                        break;
                    default:
                        // Values of other types are stored as their text; for example, a long 7
                        // becomes "7", which GetInteger can still parse.
                        Set(pair.Key, pair.Value?.ToString());
                        break;
                }
            }
        }

        public bool SubKeyExists(string subKeyPath)
        {
            // A missing key has no subkeys.
            using (var subKey = registryKey?.OpenSubKey(subKeyPath))
            {
                return subKey != null;
            }
        }

        public void DeleteRootKey()
        {
            if (registryKey == null)
            {
                return;
            }

            // The key name is split at its first backslash, so "HKEY_CURRENT_USER\Software\X"
            // gives the hive "HKEY_CURRENT_USER" and the path "Software\X".
            var separator = registryKey.Name.IndexOf('\\');
            using (var baseKey = RegistryKey.OpenBaseKey(HiveOf(registryKey.Name.Substring(0, separator)), registryKey.View))
            {
                // Deletes this key with everything below it, in the same registry view it was
                // opened in; a tree that is already gone raises no error.
                baseKey.DeleteSubKeyTree(registryKey.Name.Substring(separator + 1), false);
            }
        }

        public void DeleteValue(string valueAddress)
        {
            // A value that does not exist is ignored.
            registryKey?.DeleteValue(valueAddress, false);
        }

        public bool IsEmpty() => registryKey == null || (registryKey.ValueCount == 0 && registryKey.SubKeyCount == 0);

        public void Dispose()
        {
            if (ownsRegistryKey)
            {
                // A key the caller passed in without ownership stays open for the caller to close.
                registryKey?.Dispose();
            }
        }

        private object GetValue(string valueAddress) => registryKey?.GetValue(valueAddress);

        private void SetValue(string valueAddress, object value, RegistryValueKind kind)
        {
            if (registryKey == null)
            {
                // Unlike reads, which treat a missing key as empty, writes to a missing key throw.
                throw new InvalidOperationException("The registry key doesn't exist.");
            }

            registryKey.SetValue(valueAddress, value, kind);
        }

        private static RegistryHive HiveOf(string name)
        {
            switch (name)
            {
                case "HKEY_CURRENT_USER":
                    return RegistryHive.CurrentUser;
                case "HKEY_CLASSES_ROOT":
                    return RegistryHive.ClassesRoot;
                case "HKEY_USERS":
                    return RegistryHive.Users;
                default:
                    // Any other hive name, including HKEY_LOCAL_MACHINE itself, maps to
                    // LocalMachine.
                    return RegistryHive.LocalMachine;
            }
        }
    }
}
