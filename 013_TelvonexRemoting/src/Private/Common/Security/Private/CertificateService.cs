using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Logging.Private;

namespace Telvonex.Remoting.Private.Common.Security.Private
{
    /// <summary>
    /// Implementation of <see cref="ICertificateService"/>
    /// </summary>
    internal class CertificateService : ICertificateService
    {
        // In order to be able to reuse the same certificate for SSL-session, it needs to be consistent over remoting instances.
        // Because we are using local machine store, we tag the generated certificate by a constant name.
        // That may or may not be the best strategy, let's assume it is good enough for now.
        private static readonly string RemotingCertificateName = $"CN={Environment.MachineName}.telvonex.remoting";

        /// <summary>
        /// Validity in days from creation: 3650 days, about ten years.
        /// </summary>
        private const int EndTime = 3650;

        /// <summary>
        /// Creates certificate lazily.
        /// </summary>
        private readonly Lazy<X509Certificate2> RemotingCertificate =
            new Lazy<X509Certificate2>(CreateRemotingCertificate);

        /// <summary>
        /// Creates a self-signed certificate used for our ssl sessions.
        /// </summary>
        public X509Certificate2 CreateSelfSignCertificate() =>
            CreateSelfSignCertificate(RemotingCertificateName, DateTime.UtcNow, DateTime.UtcNow.AddDays(EndTime),
                X509KeyStorageFlags.Exportable);

        /// <summary>
        /// Returns the public certificate of the given certificate.
        /// </summary>
        public X509Certificate2 GetPublicCertificate(X509Certificate2 certificate) =>
            new X509Certificate2(certificate.Export(X509ContentType.Cert));

        /// <summary>
        /// Returns the self-signed remoting certificate.
        /// </summary>
        public X509Certificate2 GetRemotingSelfSignCertificate()
        {
            try
            {
                // This is a strict clean-up just to be sure that we don't have old certificates.
                CleanOldUserCertificates();

                // Lazy builds the certificate once per instance. Under its default mode a creation
                // exception is cached, so later calls rethrow the same exception.
                return RemotingCertificate.Value;
            }
            catch (Exception exception) when (ExceptionExtensions.IsNotFatal(exception))
            {
                // Rethrown after logging so the caller still sees the original failure.
                Log.Error("Failed to get certificate {0}", exception);
                throw;
            }
        }

        /// <summary>
        /// Creates the certificate used in the remoting session.
        /// </summary>
        private static X509Certificate2 CreateRemotingCertificate()
        {
            try
            {
                // The LocalMachine store with MachineKeySet lets separate remoting instances find
                // the same certificate and key.
                return RemotingSelfSignCertificateImpl(StoreLocation.LocalMachine, X509KeyStorageFlags.MachineKeySet);
            }
            catch (Exception exception) when (ExceptionExtensions.IsNotFatal(exception))
            {
                Log.Error("Failed to create certificate {0}", exception);
                throw;
            }
        }

        private static bool RunProcessForBinding(string arguments)
        {
            var process = Process.Start(new ProcessStartInfo("netsh", arguments)
            {
                FileName = "netsh",
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            });
            if (process == null)
            {
                return false;
            }

            process.WaitForExit();
            var errorMsg = process.StandardError.ReadToEnd();
            var output = process.StandardOutput.ReadToEnd();
            if (process.ExitCode == 0)
            {
                return true;
            }

            Log.Warn("There was an issue while binding / unbinding ssl port. \nOutput: " + output +
                     " \nErrormsg: " + errorMsg);
            return false;
        }

        private static X509Certificate2 RemotingSelfSignCertificateImpl(StoreLocation storeLocation,
            X509KeyStorageFlags keyStorageFlags)
        {
            // The first stored certificate whose subject equals RemotingCertificateName is reused.
            // A new one is created only when none matches.
            if (TryGetCertificate(RemotingCertificateName, storeLocation, out var certificate))
            {
                return certificate;
            }

            // PersistKeySet keeps the private key available when the stored certificate is loaded
            // later. Exportable is needed because GetKeyPair exports the private key with
            // ToXmlString(true).
            var effectiveFlags = keyStorageFlags | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable;

            // Let's create our certificate, if none were found in the store. Valid for EndTime number of days.
            certificate = CreateSelfSignCertificate(RemotingCertificateName, DateTime.UtcNow,
                DateTime.UtcNow.AddDays(EndTime), effectiveFlags);

            Log.Info("Created certificate {0}", certificate.Thumbprint);

            // Stored after creation so the next lookup finds it by name instead of creating
            // another.
            StoreCertificate(certificate, storeLocation);

            return certificate;
        }

        private static void StoreCertificate(X509Certificate2 certificate, StoreLocation storeLocation)
        {
            var store = new X509Store(StoreName.My, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            store.Close();
        }

        private static bool TryGetCertificate(
            string name,
            StoreLocation storeLocation,
            out X509Certificate2 certificate)
        {
            var tempStore = new X509Store(StoreName.My, storeLocation);
            tempStore.Open(OpenFlags.ReadOnly);
            // Matching is exact, case-sensitive equality on the subject distinguished name. If
            // several certificates match, the first one wins.
            certificate = tempStore.Certificates
                .Cast<X509Certificate2>()
                .FirstOrDefault(storedCertificate => storedCertificate.SubjectName.Name == name);
            tempStore.Close();
            return certificate != null;
        }

        /// <summary>
        /// This is needed in the transition period towards storing the certificate in LocalMachine. If we find old certificates stored in CurrentUser we must remove them.
        /// This method can be removed once all user-store certificates are healed.
        /// </summary>
        private static void CleanOldUserCertificates()
        {
            try
            {
                // Removes at most one matching certificate per call.
                if (TryGetCertificate(RemotingCertificateName, StoreLocation.CurrentUser, out var certificate))
                {
                    Log.Info("Removing user-stored certificate {0}", certificate.Thumbprint);
                    // There is a certificate, remove it.
                    var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(certificate);
                    store.Close();
                }
            }
            catch (Exception exception) when (ExceptionExtensions.IsNotFatal(exception))
            {
                // Logged and swallowed, so a failed clean-up never prevents returning the
                // LocalMachine certificate.
                Log.Error("Warn Failed to clean {0}", exception);
            }
        }

        /// <summary>
        /// Creates a X.509 self-signed certificate in a .pfx file (using the <see cref="WinCryptCertificate"/>)
        /// and returns it as a <see cref="X509Certificate2"/> 
        /// </summary>
        private static X509Certificate2 CreateSelfSignCertificate(
            string x500Name,
            DateTime startDateUtf,
            DateTime endTimeUtf,
            X509KeyStorageFlags storageFlags)
        {
            // An empty list results when the host has no IPv4 address.
            var serverIpAddresses = GetServerIpAddresses();

            // This is a byte array for a pfx file.
            var cert = WinCryptCertificate.CreateSelfSignCertificatePfx(
                x500Name,
                startDateUtf,
                endTimeUtf,
                null,
                serverIpAddresses);

            // Working with X509Certificate2
            // Creates certificate on file-system with temporary name, import it and then remove it again.
            var tempFileName = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(tempFileName, cert);
                // storageFlags decide where the imported private key is kept and whether it can be
                // exported.
                return new X509Certificate2(tempFileName, string.Empty, storageFlags);
            }
            finally
            {
                // Important! We only use files during creation. Delete the file when we are done.
                // Do not fail if we cannot remove it.
                try
                {
                    // This runs even when the import throws, so the PFX bytes, which include the
                    // private key, do not stay behind in the temp folder.
                    File.Delete(tempFileName);
                }
                catch (Exception exception)
                {
                    Log.Error("Unable to delete the temp file used for the certificate. Exception: {0}", exception);
                }
            }
        }

        /// <summary>
        /// Returns the local IPv4 addresses as end points.
        /// </summary>
        /// <returns></returns>
        private static IList<EndPoint> GetServerIpAddresses()
        {
            // Resolves this host's own name through DNS. IPv6 entries are dropped, and port 0
            // carries no meaning here.
            var endPoints = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .Where(
                    ipAddress =>
                        ipAddress.AddressFamily ==
                        AddressFamily.InterNetwork) // only return an IPv4 address (for now)
                .Select(ip => (EndPoint) new IPEndPoint(ip, 0))
                .ToList();

            foreach (var endPoint in endPoints)
            {
                Log.Info("Found following IP addresses on local network: {0}", endPoint);
            }

            return endPoints;
        }
    }
}
