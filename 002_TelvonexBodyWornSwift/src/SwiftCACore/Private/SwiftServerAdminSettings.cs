/*
 * Reads and writes server admin settings as values under the server's registry root in the 64-bit
 * view of HKEY_LOCAL_MACHINE. Each getter and setter calls GetLocalMachineRoot for a fresh
 * SwiftRegistryAccessor. It then does one read or write through it, using a key constant from
 * SwiftServerRegistryKeys, and disposes it at the end of its using block, so no key handle
 * outlives a call. The constructor sets the writable flag and calls
 * SwiftRegistryHelper.Initialize(true) before any accessor is made through the instance.
 */
using Microsoft.Win32;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    public partial class SwiftServerAdminSettings : ISwiftServerAdminSettings
    {
        /// <summary>
        /// Readonly, so only a constructor can set it. GetLocalMachineRoot uses it to choose
        /// between CreateRegistryKey and OpenRegistryKey.
        /// </summary>
        private readonly bool writable;

        /// <summary>
        /// Initialization runs here, ahead of every registry access this instance makes. Setting
        /// writable to true sends GetLocalMachineRoot down the CreateRegistryKey branch.
        /// </summary>
        public SwiftServerAdminSettings()
        {
            writable = true;
            SwiftRegistryHelper.Initialize(true);
        }

        public int? GetPortNumberBase()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.PortNumberKey);
            }
        }

        public bool? GetProxyBypassLocals()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.ProxyBypassLocalsKey);
            }
        }

        public string GetProxyExceptions()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.ProxyExceptionKey);
            }
        }

        public string GetProxyHost()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.ProxyHostKey);
            }
        }

        public int? GetProxyPort()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                var port = localMachine.GetInteger(SwiftServerRegistryKeys.ProxyPortKey);
                // A stored 0 is mapped to null, so callers see it the same as no port. Stored 0
                // gives null, stored 8080 gives 8080, and no value from GetInteger gives null.
                if (port.HasValue)
                    return port.Value == 0 ? null : port;
                return null;
            }
        }

        public int? GetProxyType()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.ProxyTypeKey);
            }
        }

        public int? GetReaderQuotasMaxArrayLength()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // The key constant is spelled ReaderRQuotasMaxArrayLengthKey.
                // SetReaderQuotasMaxArrayLength uses the same constant, so a value written there
                // is read back here.
                return localMachine.GetInteger(SwiftServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey);
            }
        }

        public int? GetReaderQuotasMaxDepth()
        {
            using (var hklm = GetLocalMachineRoot())
            {
                return hklm.GetInteger(SwiftServerRegistryKeys.ReaderQuotasMaxDepthKey);
            }
        }

        public int? GetSerializerMaxItemsInObjectGraph()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.SerializerMaxItemsInObjectGraphKey);
            }
        }

        public string GetServerFriendlyName()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.ServerFriendlyNameKey);
            }
        }

        /// <summary>
        /// Writes to the same PortNumberKey that GetPortNumberBase reads, and stores the int as
        /// given.
        /// </summary>
        public void SetPortNumberBase(int port)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.PortNumberKey, port);
            }
        }

        public void SetReaderQuotasMaxArrayLength(int readerQuotasMaxArrayLength)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey, readerQuotasMaxArrayLength);
            }
        }

        public void SetReaderQuotasMaxDepth(int readerQuotasMaxDepth)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ReaderQuotasMaxDepthKey, readerQuotasMaxDepth);
            }
        }

        public void SetSerializerMaxItemsInObjectGraph(int serializerMaxItemsInObjectGraph)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.SerializerMaxItemsInObjectGraphKey, serializerMaxItemsInObjectGraph);
            }
        }

        /// <summary>
        /// Builds the accessor that every member here uses. RegistryView.Registry64 selects the
        /// 64-bit registry view even when the process is 32-bit, so both kinds of process reach the
        /// same values. With writable set, CreateRegistryKey is called with the root path segments;
        /// otherwise OpenRegistryKey is called with false as its last argument.
        /// </summary>
        private SwiftRegistryAccessor GetLocalMachineRoot()
        {
            RegistryKey registryKey;
            if (writable)
            {
                registryKey = SwiftRegistryHelper.CreateRegistryKey(RegistryHive.LocalMachine, RegistryView.Registry64,
                    SwiftServerRegistryKeys.ServerRegistryRootPathSegments());
            }
            else
            {
                registryKey = SwiftRegistryHelper.OpenRegistryKey(RegistryHive.LocalMachine, RegistryView.Registry64,
                    SwiftServerRegistryKeys.ServerRegistryRootPathSegments(),false);
            }
            // Ownership of the accessor passes to the caller. Each member here wraps it in a using
            // block, so it is disposed after a single read or write.
            return new SwiftRegistryAccessor(registryKey, true);
        }
    }
}
