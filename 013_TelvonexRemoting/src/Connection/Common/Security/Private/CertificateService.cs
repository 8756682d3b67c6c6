/*
 * Creates, caches, stores and removes the self-signed certificates used by remoting, and binds
 * them to HTTP ports through netsh. New certificates come from
 * Certificate.CreateSelfSignCertificatePfx, carry the host's IPv4 addresses, and are loaded
 * through a temporary file. The server certificate lives in the LocalMachine personal store and
 * the client certificate in the CurrentUser one; both are found by exact subject name. Two static
 * Lazy fields hold them per process, so the store lookup and any 30-day renewal run only on the
 * first request, and a failed first creation is cached and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Common.Security.Private
{
    /// <summary>
    /// Encapsulates the actual work of Remoting <see cref="ICertificateService"/> against .net.
    /// </summary>
    public class CertificateService : ICertificateService
    {
        /// <summary>
        /// Validity length in days for every certificate created here: one issued now has NotAfter
        /// 3650 days later.
        /// </summary>
        private const int EndTime = 3650;

        /// <summary>
        /// Subject names are matched exactly by TryGetCertificate; on a machine named HOST1 the
        /// server name is CN=HOST1.server.telvonex.remoting.
        /// </summary>
        private static readonly string RemotingCertificateServerName = "CN=" + Environment.MachineName + ".server.telvonex.remoting";
        private static readonly string RemotingCertificateClientName = "CN=" + Environment.MachineName + ".client.telvonex.remoting";

        /// <summary>
        /// The factory runs once per process on first access to Value; later callers get the cached
        /// certificate, even after it has expired.
        /// </summary>
        private static readonly Lazy<X509Certificate2> RemotingServerCertificate = new Lazy<X509Certificate2>(CreateRemotingCertificate);
        private static readonly Lazy<X509Certificate2> RemotingClientCertificate = new Lazy<X509Certificate2>(CreateRemotingClientCertificate);

        /// <summary>
        /// Creates a self signed certificate for Remoting
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 CreateSelfSignCertificate()
        {
            // Makes a fresh certificate on each call without looking in or writing to any store.
            return CreateSelfSignCertificate(true, RemotingCertificateServerName, DateTime.UtcNow,
                DateTime.UtcNow.AddDays(EndTime), X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }

        public X509Certificate2 CreateSelfSignClientCertificate()
        {
            return CreateSelfSignCertificate(false, RemotingCertificateClientName, DateTime.UtcNow,
                DateTime.UtcNow.AddDays(EndTime), X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }
        
        /// <summary>
        /// Returns the public portion of the specified <see cref="certificate"/>
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public X509Certificate2 GetPublicCertificate(X509Certificate2 certificate)
        {
            // Exporting as Cert yields only the public DER encoding, so the returned certificate
            // carries no private key.
            var certificateData = certificate.Export(X509ContentType.Cert);
            var publicCertificate = new X509Certificate2(certificateData);
            return publicCertificate;
        }

        public X509Certificate2 GetRemotingSelfSignCertificate()
        {
            try
            {
                // The first call triggers CreateRemotingCertificate; a failure there is logged in
                // both places and rethrown.
                return RemotingServerCertificate.Value;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to get certificate {0}",e);
                throw;
            }
        }

        public X509Certificate2 GetRemotingSelfSignClientCertificate()
        {
            try
            {
                return RemotingClientCertificate.Value;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to get certificate {0}",e);
                throw;
            }
        }

        public X509Certificate2 GetStoredAdminRemotingSelfSignCertificate()
        {
            try
            {
                // Uses the CurrentUser store and, unlike the Lazy path, reuses a stored
                // certificate regardless of how close it is to expiry; creates and stores one when
                // none is found.
                var certificate = RemotingSelfSignCertificateImpl(StoreLocation.CurrentUser);
                Log.Info("Get certificate {0}", certificate.Thumbprint);
                return certificate;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to get stored certificate {0}", e);
                throw;
            }
        }

        public bool RemoveCertificate()
        {
            try
            {
                X509Certificate2 storedCertificate;
                // Searches LocalMachine and removes only the first matching certificate. The
                // method returns true when nothing was found, and false only when a non-fatal
                // exception is caught.
                if (TryGetCertificate(RemotingCertificateServerName, StoreLocation.LocalMachine, out storedCertificate))
                {
                    Log.Info("Removing stored certificate with thumbprint {0}", storedCertificate.Thumbprint);
                    var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(storedCertificate);
                    store.Close();
                }

                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to remove certificate {0}", e);
                return false;
            }
        }

        public (string name, DateTime? validFrom) GetRemotingCertificateNameAndValidFromDate()
        {
            // Strips the prefix, giving e.g. HOST1.server.telvonex.remoting.
            var name = RemotingCertificateServerName.Replace(@"CN=", string.Empty);
            // May create and store a new CurrentUser certificate as a side effect when none exists
            // yet.
            var certificate = RemotingSelfSignCertificateImpl(StoreLocation.CurrentUser);

            return (name: name, validFrom: certificate.NotBefore);
        }

        public bool BindCertificate(int port, string certThumbprint)
        {
            // The thumbprint must be non-empty and all hex digits: AB12 passes, while AB 12 fails
            // on the space.
            if (string.IsNullOrEmpty(certThumbprint) || !certThumbprint.All(Uri.IsHexDigit))
            {
                Log.Warn("Invalid certificate thumbprint when binding certificate");
                return false;
            }

            // The executing assembly is expected to carry a GuidAttribute; its value becomes the
            // netsh appid.
            var id = ((GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), true).GetValue(0)).Value;

            if (string.IsNullOrEmpty(id))
            {
                Log.Warn("Couldn't get application id when binding certificate");
                // The fallback is a new random GUID on every call, so repeated bindings get
                // different appids.
                id = Guid.NewGuid().ToString();
            }

            var arguments = $"http add sslcert ipport=0.0.0.0:{port} certhash={certThumbprint}" +
                            " appid={" + id + "} clientcertnegotiation=enable certstorename=My";

            Log.Info($"Binding certificate {certThumbprint} on port {port}");

            return RunProcessForBinding(arguments);
            
        }

        public bool UnbindCertificate(int port)
        {
            // The port is not checked; netsh reports any failure through its exit code.
            var arguments = $"http delete sslcert ipport=0.0.0.0:{port}";

            Log.Info($"Unbinding certificate on port {port}");
            return RunProcessForBinding(arguments);
        }

        /// <summary>
        /// Run a netsh process to delete or bind an ssl port for client negotification - required to be able to 
        /// authenticate with certificate.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        private static bool RunProcessForBinding(string arguments)
        {
            // Output is redirected so that it can be logged on failure, and no console window is
            // shown.
            var processStartInfo = new ProcessStartInfo("netsh", arguments)
            {
                FileName = "netsh",
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };

            var binding = Process.Start(processStartInfo);

            // Process.Start returns null when no new process was started, which is treated as a
            // failed binding.
            if (binding == null)
            {
                return false;
            }

            binding.WaitForExit();
            var errorout = binding.StandardError.ReadToEnd();
            var stdout = binding.StandardOutput.ReadToEnd();
            // Only exit code 0 counts as success; any other code logs both streams and returns
            // false.
            if (binding.ExitCode == 0)
            {
                return true;
            }

            Log.Warn("There was an issue while binding / unbinding ssl port. \nOutput: " + stdout + " \nErrormsg: " +
                     errorout);


            return false;
        }

        /// <summary>
        /// Returns the self signed certificate for remoting. If the certificate is not already stored it will be created and
        /// then stored.
        /// </summary>
        /// <returns></returns>
        private static X509Certificate2 RemotingSelfSignCertificateImpl(StoreLocation storeLocation)
        {
            X509Certificate2 certificate;
            // Any stored match is returned as is, without an expiry check.
            if (TryGetCertificate(RemotingCertificateServerName, storeLocation, out certificate))
            {
                return certificate;
            }

            // No key-set flag is given here, so the key goes to the default container for the
            // loading context rather than an explicit machine or user set.
            certificate = CreateSelfSignCertificate(true, RemotingCertificateServerName, DateTime.UtcNow,
                DateTime.UtcNow.AddDays(EndTime), X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

            Log.Info("Created certificate {0}", certificate.Thumbprint);

            StoreCertificate(certificate, storeLocation);

            return certificate;
        }

        /// <summary>
        /// Stores the specified <see cref="certificate"/> in the store <see cref="storeLocation"/>
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="storeLocation"></param>
        private static void StoreCertificate(X509Certificate2 certificate, StoreLocation storeLocation)
        {
            // Always writes to the personal (My) store at the given location, which
            // TryGetCertificate reads and netsh binds against.
            var store = new X509Store(StoreName.My, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            store.Close();
        }

        /// <summary>
        /// Tries to find certificate <see cref="name"/> in the store <see cref="storeLocation"/>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="storeLocation"></param>
        /// <param name="certificate"></param>
        /// <returns></returns>
        private static bool TryGetCertificate(string name, StoreLocation storeLocation,
            out X509Certificate2 certificate)
        {
            var store = new X509Store(StoreName.My, storeLocation);
            store.Open(OpenFlags.ReadOnly);

            // Compares the full distinguished name exactly and takes the first match when several
            // certificates share the name; the out value is null when none matches.
            certificate = store.Certificates
                .Cast<X509Certificate2>()
                .FirstOrDefault(storedCertificate => storedCertificate.SubjectName.Name == name);

            store.Close();
            return certificate != null;
        }

        /// <summary>
        /// Skip cleaning certificate if there is any trouble (in order to not prevent re-generating new certificates)
        /// </summary>
        private static void CleanOldUserCertificates(string certificateName, StoreLocation storeLocation)
        {
            try
            {
                // Removes only the first match. Errors are logged and swallowed so that creating a
                // replacement certificate can still go ahead.
                if (TryGetCertificate(certificateName, storeLocation, out var certificateUser))
                {
                    Log.Info("Removing user-stored certificate {0}", certificateUser.Thumbprint);
                    var storeRemove = new X509Store(StoreName.My, storeLocation);
                    storeRemove.Open(OpenFlags.ReadWrite);
                    storeRemove.Remove(certificateUser);
                    storeRemove.Close();
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Warn Failed to clean {0}", e);
            }
        }
        
        private static X509Certificate2 CreateRemotingCertificate()
        {
            try
            {
                if (TryGetCertificate(RemotingCertificateServerName, StoreLocation.LocalMachine, out X509Certificate2 certificate))
                {
                    // Renews when fewer than 30 days remain: a certificate expiring in 20 days is
                    // removed and recreated, one expiring in 40 days is reused.
                    if (certificate.NotAfter < DateTime.UtcNow.AddDays(30))
                    {
                        CleanOldUserCertificates(RemotingCertificateServerName, StoreLocation.LocalMachine);
                    }
                    else
                    {
                        return certificate;
                    }
                }

                // MachineKeySet keeps the private key in the machine container, matching storage
                // in the LocalMachine store.
                certificate = CreateSelfSignCertificate(true, RemotingCertificateServerName, DateTime.UtcNow,
                    DateTime.UtcNow.AddDays(EndTime), X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

                StoreCertificate(certificate, StoreLocation.LocalMachine);

                Log.Info("Created certificate {0}", certificate.Thumbprint);

                return certificate;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to create certificate {0}", e);
                throw;
            }
        }

        private static X509Certificate2 CreateRemotingClientCertificate()
        {
            try
            {
                // Same renewal rule as the server path, but in the CurrentUser store with a
                // UserKeySet key.
                if (TryGetCertificate(RemotingCertificateClientName, StoreLocation.CurrentUser, out X509Certificate2 certificate))
                {
                    if (certificate.NotAfter < DateTime.UtcNow.AddDays(30))
                    {
                        CleanOldUserCertificates(RemotingCertificateClientName, StoreLocation.CurrentUser);
                    }
                    else
                    {
                        return certificate;
                    }
                }

                certificate = CreateSelfSignCertificate(false, RemotingCertificateClientName, DateTime.UtcNow,
                    DateTime.UtcNow.AddDays(EndTime), X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

                StoreCertificate(certificate, StoreLocation.CurrentUser);

                Log.Info("Created certificate {0}", certificate.Thumbprint);

                return certificate;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to create certificate {0}", e);
                throw;
            }
        }

        private static X509Certificate2 CreateSelfSignCertificate(bool server, string x500Name, DateTime startDateUtf, DateTime endTimeUtf, X509KeyStorageFlags storageFlags)
        {
            // The host's IPv4 addresses go into the certificate; an empty list is passed on
            // unchanged.
            var ipAddresses = GetServerIpAddresses();

            var certData = Certificate.CreateSelfSignCertificatePfx(server, x500Name, startDateUtf,
                endTimeUtf, null, ipAddresses);
            // A new GUID per call gives each creation its own temporary file, so concurrent
            // creations do not collide.
            var certificatePath = Path.Combine(Path.GetTempPath(), "cert-" + Guid.NewGuid().ToString());
            try
            {
                File.WriteAllBytes(certificatePath, certData);
                return new X509Certificate2(certificatePath, string.Empty, storageFlags);
            }
            finally
            {
                // Runs whether loading succeeds or throws, so the PFX bytes never stay on disk.
                File.Delete(certificatePath);
            }
         }

        private static IList<IPAddress> GetServerIpAddresses()
        {
            // Resolves the machine's own host name and keeps only InterNetwork (IPv4) addresses;
            // IPv6 entries are dropped.
            var ipAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ipAddress =>
                ipAddress.AddressFamily == AddressFamily.InterNetwork).ToList();

            foreach (var ipAddress in ipAddresses)
            {
                Log.Info("Found following IP addresses on local network: {0}", ipAddress);
            }

            return ipAddresses;
        }
    }
}
