/*
 * Configures the Windows HTTP Server API (httpapi.dll) for the process. It binds a certificate
 * hash to a port on the IPv4 wildcard address, removes such bindings, and adds or removes URL
 * reservations whose access rule is an SDDL security descriptor. Every native operation follows
 * the same order: HttpInitialize for configuration, fill a managed structure, copy it into
 * CoTaskMem with Marshal.StructureToPtr, call the set or delete function, free the buffers, then
 * end the session through TerminateKeepingFirstError. A non-zero result is thrown as
 * Win32Exception only after the session has ended, and the two delete paths also accept
 * ErrorFileNotFound. Hex helpers convert thumbprints between text and bytes, and the certificate
 * and URL queries are handed on to HttpApiSslCert.
 */
namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Common.Net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Principal;
    using System.Text;

    /// <summary>
    /// (Application -specific) configuration of the http service
    /// </summary>
    public class HttpWebServerConfigurationService :IHttpWebServerConfigurationService
    {
        // Http Service Control API Constants
        private const uint HttpInitializeConfig = 0x00000002;
        // These values are taken from http.h
        private const uint HttpServiceConfigSslFlagUseDsMapper = 0x00000001;
        /// <summary>
        /// HttpInitializeConfig is passed to both HttpInitialize and HttpTerminate, so every
        /// session is opened and closed with the same flag.
        /// </summary>
        private const uint HttpServiceConfigSslFlagNegotiateClientCert = 0x00000002;
        private const uint HttpServiceConfigSslFlagNoRawFilter = 0x00000004;
        // Error Codes
        private const int NoError = 0;
        /// <summary>
        /// ErrorFileNotFound is the one extra code that the two delete paths accept without
        /// throwing. ErrorAlreadyExists triggers the delete-then-set retry in the two set paths.
        /// </summary>
        private const int ErrorFileNotFound = 0x00000002;
        private const int ErrorAlreadyExists = 0x000000B7;

        // Http Service Control API
        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpInitialize(
            HTTPAPI_VERSION Version, uint Flags, IntPtr pReserved);

        /// <summary>
        /// The service handle and the overlapped pointer are always passed as IntPtr.Zero. The uint
        /// result is the error code that callers compare against NoError.
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpSetServiceConfiguration(
            IntPtr ServiceIntPtr,
        HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pConfigInformation,
            int ConfigInformationLength,
            IntPtr pOverlapped);

        /// <summary>
        /// Takes the same SET structure and length as the set call. The callers reuse one marshaled
        /// buffer for both calls.
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpDeleteServiceConfiguration(
            IntPtr ServiceIntPtr,
            HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pConfigInformation,
            int ConfigInformationLength,
            IntPtr pOverlapped);

        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpTerminate(uint Flags, IntPtr pReserved);

        /// <summary>
        /// Ends the HTTP API session; an earlier error wins over the result of HttpTerminate.
        /// </summary>
        private static uint TerminateKeepingFirstError(uint retVal)
        {
            // Terminate runs even when retVal already holds a failure, so a session opened by
            // HttpInitialize is closed in both cases. If the set call failed with code E and
            // terminate succeeds, E is returned. If the set succeeded and terminate fails with
            // code T, T is returned.
            uint terminateRetVal = HttpTerminate(HttpInitializeConfig, IntPtr.Zero);
            return retVal != NoError ? retVal : terminateRetVal;
        }

        /// <summary>
        /// The member order fixes the numeric values 0 to 3 that the native functions receive as
        /// the configuration kind. Reordering or inserting members would change which configuration
        /// the calls address.
        /// </summary>
        private enum HTTP_SERVICE_CONFIG_ID
        {
            HttpServiceConfigIPListenList,
            HttpServiceConfigSSLCertInfo,
            HttpServiceConfigUrlAclInfo,
            HttpServiceConfigMax
        }

        /// <summary>
        /// Passed by value to HttpInitialize. Every caller in this class requests version 1.0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct HTTPAPI_VERSION
        {
            public ushort HttpApiMajorVersion;
            public ushort HttpApiMinorVersion;

            public HTTPAPI_VERSION(ushort majorVersion, ushort minorVersion)
            {
                HttpApiMajorVersion = majorVersion;
                HttpApiMinorVersion = minorVersion;
            }
        }
        /// <summary>
        /// StructureToPtr writes the prefix string as a pointer to an unmanaged UTF-16 copy, so the
        /// key needs no pinning.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HTTP_SERVICE_CONFIG_URLACL_KEY
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pUrlPrefix;

            public HTTP_SERVICE_CONFIG_URLACL_KEY(string urlPrefix)
            {
                this.pUrlPrefix = urlPrefix;
            }
        }
        /// <summary>
        /// The security descriptor text is marshaled the same way as the URL prefix, as a pointer
        /// to a UTF-16 string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HTTP_SERVICE_CONFIG_URLACL_PARAM
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pStringSecurityDescriptor;

            public HTTP_SERVICE_CONFIG_URLACL_PARAM(string securityDescriptor)
            {
                this.pStringSecurityDescriptor = securityDescriptor;
            }
        }

        private struct HTTP_SERVICE_CONFIG_IP_LISTEN_PARAM
        {
            public ushort AddrLength;
            public IntPtr pAddress; // Should be pointer to a SOCKET_ADDRESS structure
        }

        /// <summary>
        /// Holds only a pointer. Both certificate methods point it at a pinned copy of the
        /// serialized wildcard address and port.
        /// </summary>
        private struct HTTP_SERVICE_CONFIG_SSL_KEY
        {
            public IntPtr pIpPort; // Should be pointer to a sockaddr structure
        }

        /// <summary>
        /// StructureToPtr copies these fields in sequence, so their order and types must match the
        /// native layout. pSslHash and SslHashLength together describe the certificate hash.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HTTP_SERVICE_CONFIG_SSL_PARAM
        {
            public Int32 SslHashLength;
            public IntPtr pSslHash;
            public Guid AppId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pSslCertStoreName;
            public UInt32 DefaultCertCheckMode;
            public Int32 DefaultRevocationFreshnessTime;
            public Int32 DefaultRevocationUrlRetrievalTimeout;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDefaultSslCtlIdentifier;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDefaultSslCtlStoreName;
            public UInt32 DefaultFlags;
        }

        /// <summary>
        /// The key comes first and the parameters second. This whole structure, sized with
        /// Marshal.SizeOf, is what the set and delete calls receive.
        /// </summary>
        private struct HTTP_SERVICE_CONFIG_SSL_SET
        {
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_SSL_PARAM ParamDesc;
        }

        private struct HTTP_SERVICE_CONFIG_URLACL_SET
        {
            public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
        }

        /// <summary>
        /// Decodes the hex thumbprint with ToByteArray before binding; for example, "A1B2" becomes
        /// {0xA1, 0xB2}. A non-hex character makes Convert.ToByte throw FormatException before any
        /// native call is made.
        /// </summary>
        public void BindCertificate(int port, string thumbprintText)
        {
            var thumbprint = ToByteArray(thumbprintText);
            BindCertificate(port, thumbprint);
        }

        /// <summary>
        /// Queries the binding on the IPv4 wildcard address for the port. It returns the hash as
        /// uppercase hex through ToString, or null when the query returns nothing or the result
        /// carries no hash.
        /// </summary>
        public string TryGetCertificateThumprint(int port)
        {
            var sslCertInfo = HttpApiSslCert.QuerySslCertificateInfo(new IPEndPoint(IPAddress.Parse("0.0.0.0"), port));
            var thumbPrint = sslCertInfo?.Hash;
            return thumbPrint != null ? ToString(thumbPrint) : null;
        }

        public void BindCertificate(int port, byte[] thumbprint)
        {
            // Bind certificate to all IP address as data connections can arrive on any of the machine's addresses
            var ip = "0.0.0.0";

            uint retVal = 0;

            // HttpInitialize opens a configuration session. If it fails, nothing else runs and its
            // code is thrown at the end of the method without a terminate call.
            HTTPAPI_VERSION httpApiVersion = new HTTPAPI_VERSION(1, 0);

            retVal = HttpInitialize(httpApiVersion, HttpInitializeConfig, IntPtr.Zero);

            if (retVal == NoError)
            {
                HTTP_SERVICE_CONFIG_SSL_SET httpServiceConfigSslSet = new HTTP_SERVICE_CONFIG_SSL_SET();
                HTTP_SERVICE_CONFIG_SSL_KEY httpServiceConfigSslKey = new HTTP_SERVICE_CONFIG_SSL_KEY();
                HTTP_SERVICE_CONFIG_SSL_PARAM httpServiceConfigSslParam = new HTTP_SERVICE_CONFIG_SSL_PARAM();

                // The serialized socket address is copied byte by byte into a managed array. The
                // array is pinned with GCHandle so the garbage collector cannot move it while
                // native code reads the pointer stored in pIpPort.
                var sockAddr = new IPEndPoint(IPAddress.Parse(ip), port).Serialize();
                var sockAddrBuffer = new byte[sockAddr.Size];
                var pinnedSocketAddress = GCHandle.Alloc(sockAddrBuffer, GCHandleType.Pinned);
                for (int index = 0; index < sockAddr.Size; index++)
                {
                    sockAddrBuffer[index] = sockAddr[index];
                }

                httpServiceConfigSslKey.pIpPort = pinnedSocketAddress.AddrOfPinnedObject();
                // The thumbprint is pinned for the same reason. SslHashLength is its byte count,
                // so a 20-byte thumbprint gives 20.
                var pinnedThumbprint = GCHandle.Alloc(thumbprint, GCHandleType.Pinned);
                // A fresh AppId is generated on each call, so bindings made by separate calls
                // never share an application id.
                httpServiceConfigSslParam.AppId = Guid.NewGuid();
                httpServiceConfigSslParam.DefaultCertCheckMode = 0;
                // Client-certificate negotiation is requested, and the check mode and revocation
                // timing values are left at zero.
                httpServiceConfigSslParam.DefaultFlags = HttpServiceConfigSslFlagNegotiateClientCert;
                httpServiceConfigSslParam.DefaultRevocationFreshnessTime = 0;
                httpServiceConfigSslParam.DefaultRevocationUrlRetrievalTimeout = 0;
                // StoreName.My.ToString() yields the store name text "My", which is where the hash
                // is looked up.
                httpServiceConfigSslParam.pSslCertStoreName = StoreName.My.ToString();
                httpServiceConfigSslParam.pSslHash = pinnedThumbprint.AddrOfPinnedObject();
                httpServiceConfigSslParam.SslHashLength = thumbprint.Length;

                httpServiceConfigSslSet.ParamDesc = httpServiceConfigSslParam;
                httpServiceConfigSslSet.KeyDesc = httpServiceConfigSslKey;

                // The buffer is sized from the SET type and then filled. fDeleteOld is false
                // because the freshly allocated block holds nothing to release.
                IntPtr pInputConfigInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));
                Marshal.StructureToPtr(httpServiceConfigSslSet, pInputConfigInfo, false);

                retVal = HttpSetServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo, pInputConfigInfo,
                    Marshal.SizeOf(httpServiceConfigSslSet), IntPtr.Zero);

                // ErrorAlreadyExists means the address and port already have a binding. That
                // binding is deleted and the set is repeated, so the new thumbprint replaces the
                // old one. If the delete fails, its code is kept and the second set is skipped.
                if (retVal == ErrorAlreadyExists)
                {
                    retVal = HttpDeleteServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo, pInputConfigInfo,
                        Marshal.SizeOf(httpServiceConfigSslSet), IntPtr.Zero);

                    if (retVal == NoError)
                    {
                        retVal = HttpSetServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo, pInputConfigInfo,
                            Marshal.SizeOf(httpServiceConfigSslSet), IntPtr.Zero);
                    }
                }

                // The buffers are released only after the last native call that reads them.
                // Freeing them earlier would let native code read memory that had already been
                // released or moved.
                Marshal.FreeCoTaskMem(pInputConfigInfo);
                pinnedThumbprint.Free();
                pinnedSocketAddress.Free();

                retVal = TerminateKeepingFirstError(retVal);
            }

            if (retVal != NoError)
            {
                throw new Win32Exception(Convert.ToInt32(retVal));
            }
        }

        public void RemoveCertificateBinding(int port)
        {
            // Bind certificate to all IP address as data connections can arrive on any of the machine's addresses
            var ip = "0.0.0.0";

            byte[] thumbprint = new byte[20];

            uint retVal = 0;

            HTTPAPI_VERSION httpApiVersion = new HTTPAPI_VERSION(1, 0);

            retVal = HttpInitialize(httpApiVersion, HttpInitializeConfig, IntPtr.Zero);

            if (retVal == NoError)
            {
                // Builds the same SSL SET structure as BindCertificate for the wildcard address
                // and port, but only passes it to the delete call.
                HTTP_SERVICE_CONFIG_SSL_SET httpServiceConfigSslSet = new HTTP_SERVICE_CONFIG_SSL_SET();
                HTTP_SERVICE_CONFIG_SSL_KEY httpServiceConfigSslKey = new HTTP_SERVICE_CONFIG_SSL_KEY();
                HTTP_SERVICE_CONFIG_SSL_PARAM httpServiceConfigSslParam = new HTTP_SERVICE_CONFIG_SSL_PARAM();

                var sockAddr = new IPEndPoint(IPAddress.Parse(ip), port).Serialize();
                var sockAddrBuffer = new byte[sockAddr.Size];
                var pinnedSocketAddress = GCHandle.Alloc(sockAddrBuffer, GCHandleType.Pinned);
                for (int index = 0; index < sockAddr.Size; index++)
                {
                    sockAddrBuffer[index] = sockAddr[index];
                }

                httpServiceConfigSslKey.pIpPort = pinnedSocketAddress.AddrOfPinnedObject();

                var pinnedThumbprint = GCHandle.Alloc(thumbprint, GCHandleType.Pinned);
                httpServiceConfigSslParam.AppId = Guid.NewGuid();
                httpServiceConfigSslParam.DefaultCertCheckMode = 0;
                httpServiceConfigSslParam.DefaultFlags = HttpServiceConfigSslFlagNegotiateClientCert;
                httpServiceConfigSslParam.DefaultRevocationFreshnessTime = 0;
                httpServiceConfigSslParam.DefaultRevocationUrlRetrievalTimeout = 0;
                httpServiceConfigSslParam.pSslCertStoreName = StoreName.My.ToString();
                httpServiceConfigSslParam.pSslHash = pinnedThumbprint.AddrOfPinnedObject();
                httpServiceConfigSslParam.SslHashLength = thumbprint.Length;

                httpServiceConfigSslSet.ParamDesc = httpServiceConfigSslParam;
                httpServiceConfigSslSet.KeyDesc = httpServiceConfigSslKey;

                IntPtr pInputConfigInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));
                Marshal.StructureToPtr(
                    httpServiceConfigSslSet,
                    pInputConfigInfo,
                    false);

                retVal = HttpDeleteServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo, pInputConfigInfo,
                    Marshal.SizeOf(httpServiceConfigSslSet), IntPtr.Zero);

                Marshal.FreeCoTaskMem(pInputConfigInfo);
                pinnedThumbprint.Free();
                pinnedSocketAddress.Free();

                retVal = TerminateKeepingFirstError(retVal);
            }

            // ErrorFileNotFound is accepted alongside NoError, so only other codes reach the
            // throw.
            if (retVal != NoError && retVal != ErrorFileNotFound)
            {
                throw new Win32Exception(Convert.ToInt32(retVal));
            }
        }

        public void RemoveReservationServerUriForCurrentUser(string uri)
        {
            // If the current identity or its SID is unavailable, the SID text falls back to an
            // empty string instead of throwing.
            var currentUserSid = WindowsIdentity.GetCurrent()?.User?.ToString() ?? string.Empty;
            // Uses the same descriptor format that ReserveServerUriForSid builds, and passes it
            // with the URI to the delete call.
            var securityDescriptor = string.Format(CultureInfo.InvariantCulture, "D:(A;;GX;;;{0})", currentUserSid);

            RemoveReservationServerUri(uri, securityDescriptor);
        }

        public IReadOnlyList<string> QueryUri()
        {
            return HttpApiSslCert.QueryUriInfo();
        }

        public void ReserveServerUriForCurrentUser(string uri)
        {
            var currentUserSid = WindowsIdentity.GetCurrent()?.User?.ToString() ?? string.Empty;
            ReserveServerUriForSid(uri, currentUserSid);
        }

        public void ReserveServerUriForUser(string uri, string userName)
        {
            // NTAccount.Translate throws IdentityNotMappedException when the account name cannot
            // be resolved, which happens before any native call.
            var userSid = new NTAccount(userName).Translate(typeof(SecurityIdentifier)).ToString();

            ReserveServerUriForSid(uri, userSid);
        }

        public void ReserveServerUriForSid(string uri, string sid)
        {
            // The SDDL text is a DACL with one allow entry granting generic execute to the SID.
            // For a SID S the descriptor becomes D:(A;;GX;;;S).
            var securityDescriptor = string.Format(CultureInfo.InvariantCulture, "D:(A;;GX;;;{0})", sid);
            ReserveServerUri(uri, securityDescriptor);
        }

        public void ReserveServerUri(string uri, string securityDescriptor)
        {
            uint retVal = 0;

            HTTPAPI_VERSION httpApiVersion = new HTTPAPI_VERSION(1, 0);

            retVal = HttpInitialize(httpApiVersion, HttpInitializeConfig, IntPtr.Zero);

            if (retVal == NoError)
            {
                // Both strings are marshaled by StructureToPtr as pointers to unmanaged copies,
                // so, unlike the certificate path, nothing has to be pinned.
                HTTP_SERVICE_CONFIG_URLACL_KEY httpServiceConfigUrlAclKey = new HTTP_SERVICE_CONFIG_URLACL_KEY(uri);
                HTTP_SERVICE_CONFIG_URLACL_PARAM httpServiceConfigUrlAclParam = new HTTP_SERVICE_CONFIG_URLACL_PARAM(securityDescriptor);

                HTTP_SERVICE_CONFIG_URLACL_SET httpServiceConfigUrlAclSet = new HTTP_SERVICE_CONFIG_URLACL_SET();
                httpServiceConfigUrlAclSet.KeyDesc = httpServiceConfigUrlAclKey;
                httpServiceConfigUrlAclSet.ParamDesc = httpServiceConfigUrlAclParam;

                IntPtr pInputConfigInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_URLACL_SET)));
                Marshal.StructureToPtr(httpServiceConfigUrlAclSet, pInputConfigInfo, false);

                retVal = HttpSetServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo, pInputConfigInfo,
                    Marshal.SizeOf(httpServiceConfigUrlAclSet), IntPtr.Zero);

                // An existing reservation for the same prefix is deleted and re-created, so the
                // new descriptor replaces the old one. A failed delete skips the second set and
                // keeps its own code.
                if (retVal == ErrorAlreadyExists)
                {
                    retVal = HttpDeleteServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo, pInputConfigInfo,
                        Marshal.SizeOf(httpServiceConfigUrlAclSet), IntPtr.Zero);

                    if (retVal == NoError)
                    {
                        retVal = HttpSetServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo, pInputConfigInfo,
                            Marshal.SizeOf(httpServiceConfigUrlAclSet), IntPtr.Zero);
                    }
                }

                Marshal.FreeCoTaskMem(pInputConfigInfo);

                retVal = TerminateKeepingFirstError(retVal);
            }

            if (retVal != NoError)
            {
                throw new Win32Exception(Convert.ToInt32(retVal));
            }
        }

        /// <summary>
        /// Deletes the reservation for the URI prefix. Like RemoveCertificateBinding, it lets
        /// ErrorFileNotFound through without throwing.
        /// </summary>
        private static void RemoveReservationServerUri(string uri, string securityDescriptor)
        {
            uint retVal = 0;

            HTTPAPI_VERSION httpApiVersion = new HTTPAPI_VERSION(1, 0);

            retVal = HttpInitialize(httpApiVersion, HttpInitializeConfig, IntPtr.Zero);

            if (retVal == NoError)
            {
                HTTP_SERVICE_CONFIG_URLACL_KEY httpServiceConfigUrlAclKey = new HTTP_SERVICE_CONFIG_URLACL_KEY(uri);
                HTTP_SERVICE_CONFIG_URLACL_PARAM httpServiceConfigUrlAclParam = new HTTP_SERVICE_CONFIG_URLACL_PARAM(securityDescriptor);

                HTTP_SERVICE_CONFIG_URLACL_SET httpServiceConfigUrlAclSet = new HTTP_SERVICE_CONFIG_URLACL_SET();
                httpServiceConfigUrlAclSet.KeyDesc = httpServiceConfigUrlAclKey;
                httpServiceConfigUrlAclSet.ParamDesc = httpServiceConfigUrlAclParam;

                IntPtr pInputConfigInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_URLACL_SET)));
                Marshal.StructureToPtr(httpServiceConfigUrlAclSet, pInputConfigInfo, false);

                retVal = HttpDeleteServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo, pInputConfigInfo,
                    Marshal.SizeOf(httpServiceConfigUrlAclSet), IntPtr.Zero);

                Marshal.FreeCoTaskMem(pInputConfigInfo);

                retVal = TerminateKeepingFirstError(retVal);
            }

            if (retVal != NoError && retVal != ErrorFileNotFound)
            {
                throw new Win32Exception(Convert.ToInt32(retVal));
            }
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits with no separator, so {0xA1, 0x0B} becomes
        /// "A10B". An empty array gives an empty string.
        /// </summary>
        private static string ToString(byte[] hexArray)
        {
            var builder = new StringBuilder();

            for (int index = 0; index < hexArray.Length; index++)
            {
                builder.Append(hexArray[index].ToString("X2", CultureInfo.InvariantCulture));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads two characters per byte in base 16, accepting either letter case. The length is
        /// halved by integer division, so "ABC" yields the single byte 0xAB and its last character
        /// is never read.
        /// </summary>
        private static byte[] ToByteArray(string hexText)
        {
            var hexArray = new byte[hexText.Length / 2];
            for (int i = 0; i < hexArray.Length; i++)
            {
                hexArray[i] = Convert.ToByte(hexText.Substring(i * 2, 2), 16);
            }

            return hexArray;
        }
    }
}
