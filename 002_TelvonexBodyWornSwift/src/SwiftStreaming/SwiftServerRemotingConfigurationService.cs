/*
 * Builds the server's binding, proxy and friendly-name settings on first use and caches each one
 * for the life of the instance. Port numbers come from the injected incoming-port settings, while
 * quotas, proxy values and the friendly name come from stored admin settings, with defaults
 * filling in missing values. The first read of BindingConfiguration also writes the main port and
 * the computed quotas back into the admin settings. Both settings objects are fetched from
 * SwiftSettingsService when the class is initialized, so they must be registered before then, as
 * SwiftContainer.GetContainer does.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System;

    using Telvonex.BodyWorn.Swift.SwiftCACore;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    public class SwiftServerRemotingConfigurationService : ISwiftRemotingConfigurationService
    {
        private static readonly ISwiftServerAdminSettings ServerSettings = SwiftSettingsService.Get<ISwiftServerAdminSettings>();
        private static readonly ISwiftServerDefaultValues ServerDefaultValues = SwiftSettingsService.Get<ISwiftServerDefaultValues>();

        /// <summary>
        /// Each Lazy runs its factory on the first read of the matching property and returns the
        /// same object afterwards. The default Lazy mode is thread-safe, so concurrent first reads
        /// still run the factory only once.
        /// </summary>
        private readonly Lazy<SwiftServerBindingConfiguration> lazyServerBindingConfiguration;
        private readonly Lazy<SwiftProxyConfiguration> lazyProxyConfiguration;
        private readonly Lazy<string> lazyServerFriendlyName;
        private readonly ISwiftIncomingPortsSettings incomingPortsSettings;
        private readonly ISwiftCommandLinePortSettings commandLinePortSettings;

        public SwiftServerRemotingConfigurationService(ISwiftIncomingPortsSettings incomingPortsSettings, ISwiftCommandLinePortSettings commandLinePortSettings)
        {
            this.incomingPortsSettings = incomingPortsSettings;
            this.commandLinePortSettings = commandLinePortSettings;

            lazyServerBindingConfiguration = new Lazy<SwiftServerBindingConfiguration>(ProvideBindingConfiguration);
            lazyProxyConfiguration = new Lazy<SwiftProxyConfiguration>(DetermineProxyConfiguration);
            lazyServerFriendlyName = new Lazy<string>(DetermineServerFriendlyName);
        }

        /// <summary>
        /// Later reads return the cached object, so settings changed after the first read are not
        /// picked up.
        /// </summary>
        public SwiftServerBindingConfiguration BindingConfiguration => lazyServerBindingConfiguration.Value;

        public SwiftProxyConfiguration ProxyConfiguration => lazyProxyConfiguration.Value;

        public string ServerFriendlyName => lazyServerFriendlyName.Value;

        private SwiftServerBindingConfiguration ProvideBindingConfiguration()
        {
            var bindingConfiguration = DetermineBindingConfiguration();
            // Writing happens after all values are determined, so the stored quotas become the
            // raised values. For example, a stored MaxDepth of 10 with a default of 32 is read as
            // 32, and 32 is written back.
            LegacyFlushDataToRegistry(bindingConfiguration);

            Log.Info($"Created binding configuration with port number base {bindingConfiguration.PublicHttpsPort}");
            return bindingConfiguration;
        }

        private void LegacyFlushDataToRegistry(SwiftServerBindingConfiguration configuration)
        {
            SaveBindingConfigurationToRegistry(configuration);
        }

        private void SaveBindingConfigurationToRegistry(SwiftServerBindingConfiguration bindingConfiguration)
        {
            // When a main HTTP port was given on the command line, the stored port base is left
            // unchanged; otherwise the current MainHttpPort is saved.
            if (commandLinePortSettings.MainHttpPortParameterArgument == null)
            {
                ServerSettings.SetPortNumberBase(incomingPortsSettings.MainHttpPort);
            }

            ServerSettings.SetReaderQuotasMaxArrayLength(bindingConfiguration.MaxArrayLength);
            ServerSettings.SetReaderQuotasMaxDepth(bindingConfiguration.MaxDepth);
            ServerSettings.SetSerializerMaxItemsInObjectGraph(bindingConfiguration.MaxItemsInObjectGraph);
        }

        private SwiftServerBindingConfiguration DetermineBindingConfiguration()
        {
            // IsMediaEncrypted is always true here. PublicIPAddress is taken from the static
            // helper and is null unless something set it beforehand.
            return new SwiftServerBindingConfiguration
                       {
                           PublicHttpsPort = incomingPortsSettings.MainHttpPort,
                           TcpPort = incomingPortsSettings.MainTcpPort,
                           SsdpWebServerPort = incomingPortsSettings.SsdpWebServerPort,
                           RalnonoApiWebServerPort = incomingPortsSettings.RalnonoApiWebServerPort,
                           LocalProxyHttpPort = incomingPortsSettings.LocalProxyHttpPort,
                           RalnonoApiMediaPort = incomingPortsSettings.RalnonoApiMediaPort,
                           IsMediaEncrypted = true,
                           PublicIPAddress = SwiftServerRemotingConfigurationHelper.IpAddress,
                           MaxArrayLength = DetermineMaxArrayLength(),
                           MaxDepth = DetermineMaxDepth(),
                           MaxItemsInObjectGraph = DetermineMaxItemsInObjectGraph(),
                       };
        }

        private static string DetermineServerFriendlyName()
        {
            // Precedence is a non-empty helper name, then the stored name, then the default. An
            // empty stored name is kept, because Determine replaces only null; for example, an
            // empty helper name and a null stored name give the default.
            if (!string.IsNullOrEmpty(SwiftServerRemotingConfigurationHelper.ServerFriendlyName))
            {
                return SwiftServerRemotingConfigurationHelper.ServerFriendlyName;
            }

            return Determine(ServerSettings.GetServerFriendlyName(), ServerDefaultValues.DefaultFriendlyName);
        }

        private static int DetermineMaxArrayLength()
        {
            // The default acts as a floor as well as a fallback; see DetermineNotLess.
            return DetermineNotLess(ServerSettings.GetReaderQuotasMaxArrayLength(), ServerDefaultValues.RemotingReaderQuotasMaxArrayLength);
        }

        private static int DetermineMaxDepth()
        {
            return DetermineNotLess(ServerSettings.GetReaderQuotasMaxDepth(), ServerDefaultValues.RemotingReaderQuotasMaxDepth);
        }

        private static int DetermineMaxItemsInObjectGraph()
        {
            return DetermineNotLess(ServerSettings.GetSerializerMaxItemsInObjectGraph(), ServerDefaultValues.RemotingSerializerMaxItemsInObjectGraph);
        }

        private static SwiftProxyConfiguration DetermineProxyConfiguration()
        {
            return new SwiftProxyConfiguration(
                DetermineProxyType(),
                DetermineProxyHost(),
                DetermineProxyPort(),
                DetermineProxyBypassLocalAddresses(),
                DetermineProxyExceptions());
        }

        private static SwiftProxyType DetermineProxyType()
        {
            // The chosen value is cast straight to SwiftProxyType; C# allows any underlying value
            // in such a cast.
            return (SwiftProxyType)Determine(ServerSettings.GetProxyType(), ServerDefaultValues.DefaultProxyType);
        }

        private static string DetermineProxyHost()
        {
            return Determine(ServerSettings.GetProxyHost(), ServerDefaultValues.DefaultProxyHost);
        }

        private static int DetermineProxyPort()
        {
            return Determine(ServerSettings.GetProxyPort(), ServerDefaultValues.DefaultProxyPort);
        }

        private static bool DetermineProxyBypassLocalAddresses()
        {
            return Determine(ServerSettings.GetProxyBypassLocals(), ServerDefaultValues.DefaultProxyBypass);
        }

        private static string DetermineProxyExceptions()
        {
            return Determine(ServerSettings.GetProxyExceptions(), ServerDefaultValues.DefaultProxyExceptions);
        }

        private static string Determine(string value, string defaultValue)
        {
            // Only null triggers the default; an empty string is returned as it is.
            return value ?? defaultValue;
        }

        private static T Determine<T>(T? value, T defaultValue) where T : struct
        {
            // The stored value wins whenever it has a value, including 0 or false; the default is
            // used only when it is null.
            return value ?? defaultValue;
        }

        private static int DetermineNotLess(int? value, int minimumLimit)
        {
            // Missing values fall back to the minimum, and smaller stored values are raised to it.
            // With minimumLimit 64, null gives 64, 10 gives 64 and 200 stays 200.
            return Math.Max(Determine(value, minimumLimit), minimumLimit);
        }
    }
}
