using Telvonex.Core.Logging;

using JetBrains.Annotations;

using Microsoft.Win32;

namespace Telvonex.Ralnono.ServiceApi.FeatureToggling;

/// <summary>
///     A class for enabling or disabling development features.
/// </summary>
[PublicAPI]
public static class DevelopmentFeatures
{
    private const string UseLegacyNatsCommunicationLibrarySwitchName = "Switch.Telvonex.DevelopmentFeatures.UseLegacyNatsCommunicationLibrary";

    private const string KeyPath = @"SOFTWARE\MICROSOFT\.NETFramework\AppContext";

    /// <summary>
    /// Runs once per process. The registry value is copied into the AppContext switch on Windows
    /// only; other platforms never set it.
    /// </summary>
    static DevelopmentFeatures()
    {
        if (OperatingSystem.IsWindows())
        {
            try
            {
                using var key = Registry.LocalMachine.OpenSubKey(KeyPath);

                // The value must be a string that bool.TryParse accepts, such as "true" or
                // "False"; a missing key, a missing value or a non-string value sets the switch to
                // false.
                if (bool.TryParse(key?.GetValue(UseLegacyNatsCommunicationLibrarySwitchName) as string, out var enable))
                {
                    AppContext.SetSwitch(UseLegacyNatsCommunicationLibrarySwitchName, enable);
                }
                else
                {
                    AppContext.SetSwitch(UseLegacyNatsCommunicationLibrarySwitchName, false);
                }
            }
            catch (Exception ex)
            {
                // if we don't have access to the registry then we can set the switch to false.
                AccessRegistryException = ex;
                AppContext.SetSwitch(UseLegacyNatsCommunicationLibrarySwitchName, false);
            }
        }

        // Set last, after the switch is written; tests can replace this delegate through the
        // internal setter.
        GetUseLegacyNatsCommunicationLibraryDelegate = GetUseLegacyNatsCommunicationLibrary;
    }

    /// <summary>
    ///     Gets the exception that occurred when trying to access the registry.
    /// </summary>
    public static Exception AccessRegistryException { get; private set; }

    /// <summary>
    ///     Gets a value indicating whether the old nats communication library should be used on windows.
    /// </summary>
    public static bool UseLegacyNatsCommunicationLibrary => GetUseLegacyNatsCommunicationLibraryDelegate();

    /// <summary>
    ///     Gets the delegate used to get the value of the UseLegacyNatsCommunicationLibrary development feature switch.
    /// </summary>
    internal static Func<bool> GetUseLegacyNatsCommunicationLibraryDelegate { get; set; }

    /// <summary>
    /// Always false off Windows, even if the switch was set some other way.
    /// </summary>
    private static bool GetUseLegacyNatsCommunicationLibrary() => OperatingSystem.IsWindows() && IsUseLegacyNatsCommunicationLibraryOn();

    /// <summary>
    ///     An App Context switch can be used to enable the old nats messaging library
    ///     for development purposes.
    ///     You do this by setting a registry key to either "true" or "false"
    ///     via Microsoft: https://learn.microsoft.com/en-us/dotnet/framework/configure-apps/set-switches-programmatically#to-edit-the-registry-for-mscorlibdll-or-systemdll
    ///     a key to this registry entry:
    ///     Windows Registry Editor Version 5.00
    ///     [HKEY_LOCAL_MACHINE\SOFTWARE\MICROSOFT\.NETFramework\AppContext]
    ///     ("Switch.Telvonex.DevelopmentFeatures.UseLegacyNatsCommunicationLibrary"="true")
    /// Or
    /// ("Switch.Telvonex.DevelopmentFeatures.UseLegacyNatsCommunicationLibrary"="false")
    /// </summary>
    /// <returns>Returns if the AppContext switch is set to UseLegacyNatsCommunicationLibrary=true.</returns>
    private static bool IsUseLegacyNatsCommunicationLibraryOn()
    {
        const bool defaultValue = false;
        try
        {
            // An unset switch counts as false.
            return AppContext.TryGetSwitch(UseLegacyNatsCommunicationLibrarySwitchName, out var enabled) ? enabled : defaultValue;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn("DevelopmentFeatures - Failed to get {0}: {1}", UseLegacyNatsCommunicationLibrarySwitchName, ex);
            return defaultValue;
        }
    }
}
