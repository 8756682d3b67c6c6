/*
 * Wraps the HTTP Server API configuration calls in httpapi.dll to read, create and remove SSL
 * certificate bindings keyed by IP endpoint, and to list the URL prefixes of URL ACL entries.
 * Every public method runs its work inside CallHttpApi, which initializes the API in configuration
 * mode before the body and terminates it afterwards. Queries use two calls: the first, with an
 * empty output buffer, returns ERROR_INSUFFICIENT_BUFFER and the needed size, and the second
 * repeats the call with a buffer of that size. Managed structs mirror the native layouts and are
 * copied into CoTaskMem blocks with Marshal.StructureToPtr. Endpoint and hash bytes stay pinned
 * through each native call and are released in finally blocks.
 */
namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Holds only interop declarations and static helpers, so no state carries over between calls;
    /// each public method does its own setup and cleanup.
    /// </summary>
    static class HttpApiSslCert
    {
        #region URL ACL support

        #region Structs

        /// <summary>
        /// Key of a URL ACL entry; with Sequential layout the field order must match the native
        /// struct, and the prefix is marshaled as a wide-string pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct HTTP_SERVICE_CONFIG_URLACL_KEY
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pUrlPrefix;
            public HTTP_SERVICE_CONFIG_URLACL_KEY(string urlPrefix)
            {
                pUrlPrefix = urlPrefix;
            }
        }

        /// <summary>
        /// Parameter half of a URL ACL entry, carrying the ACL as a security-descriptor string
        /// marshaled as a wide-string pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct HTTP_SERVICE_CONFIG_URLACL_PARAM
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pStringSecurityDescriptor;
            public HTTP_SERVICE_CONFIG_URLACL_PARAM(string securityDescriptor)
            {
                pStringSecurityDescriptor = securityDescriptor;
            }
        }

        /// <summary>
        /// Query block for URL ACL enumeration: in next mode, dwToken is the zero-based index of
        /// the entry to return, so callers raise it by one per item.
        /// </summary>
        struct HTTP_SERVICE_CONFIG_URLACL_QUERY
        {
            public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
            public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
            public UInt32 dwToken;
        }

        /// <summary>
        /// Layout the native call writes into the output buffer for a URL ACL query; QueryUriInfo
        /// keeps only the prefix from KeyDesc.
        /// </summary>
        struct HTTP_SERVICE_CONFIG_URLACL_SET
        {
            public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
        }

        #endregion

        #endregion

        #region SSL Cert support

        #region Structs
        /// <summary>
        /// SSL binding key holding a pointer to a native sockaddr (IPv4 or IPv6) for the bound IP
        /// and port. The bytes it points to must stay pinned until the native call returns, which
        /// is why callers keep the handle from CreateSockaddrStructure alive across the call.
        /// </summary>
        struct HTTP_SERVICE_CONFIG_SSL_KEY
        {
            public IntPtr pIpPort;
            public HTTP_SERVICE_CONFIG_SSL_KEY(IntPtr pIpPort)
            {
                this.pIpPort = pIpPort;
            }
        };

        /// <summary>
        /// Binding parameters; the hash is passed as a pointer plus a byte length rather than
        /// inline, so the hash array must stay pinned while this struct is in use. The field order
        /// follows the native struct and must not be rearranged.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct HTTP_SERVICE_CONFIG_SSL_PARAM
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
        /// Query block for SSL bindings: exact mode looks up the endpoint in KeyDesc, while next
        /// mode leaves KeyDesc zeroed and selects the entry by dwToken.
        /// </summary>
        struct HTTP_SERVICE_CONFIG_SSL_QUERY
        {
            public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public UInt32 dwToken;
        }

        /// <summary>
        /// Key and parameters together; serves both as the input to set and delete calls and as the
        /// layout read back from a query's output buffer.
        /// </summary>
        struct HTTP_SERVICE_CONFIG_SSL_SET
        {
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_SSL_PARAM ParamDesc;
        }

        #endregion

        #region Constants
        /// <summary>
        /// Flag passed to both HttpInitialize and HttpTerminate so that only the configuration part
        /// of the API is set up, which is all this class uses.
        /// </summary>
        const uint HTTP_INITIALIZE_CONFIG = 0x00000002;
        const uint HTTP_SERVICE_CONFIG_SSL_FLAG_NEGOTIATE_CLIENT_CERT = 0x00000002;
        const uint HTTP_SERVICE_CONFIG_SSL_FLAG_NO_RAW_FILTER = 0x00000004;
        const uint NOERROR = 0;
        /// <summary>
        /// Returned by the first, zero-sized query call; bufferSize then holds the number of bytes
        /// to allocate for the retry.
        /// </summary>
        const uint ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// Returned when a binding already exists for the endpoint being set; BindCertificate
        /// reacts by deleting that binding and setting it again.
        /// </summary>
        const uint ERROR_ALREADY_EXISTS = 183;
        /// <summary>
        /// Returned by an exact query when the endpoint has no binding; the single-endpoint query
        /// turns this into a null result.
        /// </summary>
        const uint ERROR_FILE_NOT_FOUND = 2;
        /// <summary>
        /// Ends both enumeration loops; it is declared as int but is compared with uint results
        /// through numeric conversion.
        /// </summary>
        const int ERROR_NO_MORE_ITEMS = 259;
        #endregion

        /// <summary>
        /// Must succeed before any other call here; CallHttpApi pairs it with HttpTerminate, using
        /// the same flag for both.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpInitialize", SetLastError = true)]
        static extern uint HttpInitialize(
            HTTPAPI_VERSION version,
            uint flags,
            IntPtr pReserved);

        /// <summary>
        /// Two 16-bit fields passed by value; Pack = 2 keeps the struct at 4 bytes with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        struct HTTPAPI_VERSION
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
        /// Version 1.0, the version used for every initialization in this class.
        /// </summary>
        static readonly HTTPAPI_VERSION HttpApiVersion = new HTTPAPI_VERSION(1, 0);

        /// <summary>
        /// These numeric values go to native code unchanged, so members must keep their declared
        /// order (0 listen list, 1 SSL certificate, 2 URL ACL).
        /// </summary>
        enum HTTP_SERVICE_CONFIG_ID
        {
            HttpServiceConfigIPListenList = 0,
            HttpServiceConfigSSLCertInfo,
            HttpServiceConfigUrlAclInfo,
            HttpServiceConfigMax
        };
        /// <summary>
        /// Exact (0) looks up the key given in the query and Next (1) enumerates by dwToken; these
        /// values must not be renumbered.
        /// </summary>
        enum HTTP_SERVICE_CONFIG_QUERY_TYPE
        {
            HttpServiceConfigQueryExact = 0,
            HttpServiceConfigQueryNext,
            HttpServiceConfigQueryMax
        };

        /// <summary>
        /// Creates a configuration record from the struct at pConfigInformation; callers pass the
        /// marshaled size of that managed struct as its length.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpSetServiceConfiguration", SetLastError = true)]
        static extern UInt32 HttpSetServiceConfiguration(
            IntPtr serviceIntPtr,
            HTTP_SERVICE_CONFIG_ID configId,
            IntPtr pConfigInformation,
            Int32 configInformationLength,
            IntPtr pOverlapped);

        /// <summary>
        /// Removes the record identified by the key in the struct passed in; callers pass the same
        /// SSL_SET layout they use for setting.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpDeleteServiceConfiguration", SetLastError = true)]
        static extern UInt32 HttpDeleteServiceConfiguration(
            IntPtr serviceIntPtr,
            HTTP_SERVICE_CONFIG_ID configId,
            IntPtr pConfigInformation,
            Int32 configInformationLength,
            IntPtr pOverlapped);

        [DllImport("httpapi.dll", EntryPoint = "HttpTerminate", SetLastError = true)]
        static extern UInt32 HttpTerminate(
            UInt32 Flags,
            IntPtr pReserved);

        /// <summary>
        /// Used in two calls: a null output pointer with zero length makes it report the required
        /// byte count through pReturnLength.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpQueryServiceConfiguration", SetLastError = true)]
        static extern UInt32 HttpQueryServiceConfiguration(
            IntPtr serviceIntPtr,
            HTTP_SERVICE_CONFIG_ID configId,
            IntPtr pInputConfigInfo,
            int inputConfigInfoLength,
            IntPtr pOutputConfigInfo,
            int outputConfigInfoLength,
            [Optional] out int pReturnLength,
            IntPtr pOverlapped);

        #region Query SSL certificate
        /// <summary>
        /// Queries the SSL certificate info.
        /// </summary>
        /// <param name="ipPort">Since SSL certificates are bound to the IP address/port, this parameter allows to specify which binding to query.</param>
        public static SslCertificateInfo QuerySslCertificateInfo(IPEndPoint ipPort)
        {
            uint retVal;
            // Stays null when the endpoint has no binding (ERROR_FILE_NOT_FOUND), so callers must
            // handle a null return.
            SslCertificateInfo result = null;
            CallHttpApi(() =>
            {
                // Pinned sockaddr copy of ipPort; its handle is freed in the outer finally, after
                // both query calls.
                var sockAddrHandle = CreateSockaddrStructure(ipPort);
                var sockAddrPtr = sockAddrHandle.AddrOfPinnedObject();
                var sslQuery = new HTTP_SERVICE_CONFIG_SSL_KEY(sockAddrPtr);
                var queryInfo = new HTTP_SERVICE_CONFIG_SSL_QUERY
                {
                    QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryExact,
                    KeyDesc = sslQuery
                };
                // The query block is copied into unmanaged memory because the native call takes a
                // pointer to it; the finally below frees it.
                var allocatedQueryInfo = Marshal.AllocCoTaskMem(
                    Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_QUERY)));
                Marshal.StructureToPtr(queryInfo, allocatedQueryInfo, false);
                IntPtr buffer = IntPtr.Zero;
                int bufferSize = 0;
                try
                {
                    HTTP_SERVICE_CONFIG_ID configId =
                        HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo;
                    var size = Marshal.SizeOf(queryInfo);
                    // First call, with a zero buffer and a size of 0. bufferSize is passed in as 0
                    // and receives the required size through the out parameter.
                    retVal = HttpQueryServiceConfiguration(
                        IntPtr.Zero,
                        configId,
                        allocatedQueryInfo,
                        size,
                        buffer,
                        bufferSize,
                        out bufferSize,
                        IntPtr.Zero);
                    // This return exits only the lambda; the finally still frees the query block
                    // and the pinned sockaddr, and result stays null.
                    if (retVal == ERROR_FILE_NOT_FOUND)
                        return;
                    if (ERROR_INSUFFICIENT_BUFFER == retVal)
                    {
                        buffer = Marshal.AllocCoTaskMem(bufferSize);
                        try
                        {
                            // Second call, into a buffer of the reported size; from here on, any
                            // non-zero status throws.
                            retVal = HttpQueryServiceConfiguration(
                                IntPtr.Zero,
                                configId,
                                allocatedQueryInfo,
                                size,
                                buffer,
                                bufferSize,
                                out bufferSize,
                                IntPtr.Zero);
                            ThrowWin32ExceptionIfError(retVal);
                            // Everything needed is copied out of the native buffer here: the hash
                            // bytes through Marshal.Copy, the store name as a managed string and
                            // the Guid by value. This must happen before the finally right after
                            // frees the buffer.
                            var sslConfigSet = (HTTP_SERVICE_CONFIG_SSL_SET)Marshal.PtrToStructure(
                                buffer, typeof(HTTP_SERVICE_CONFIG_SSL_SET));
                            // Example: a binding with a 20-byte hash has SslHashLength 20, so a
                            // 20-byte array is filled from pSslHash.
                            var hash = new byte[sslConfigSet.ParamDesc.SslHashLength];
                            Marshal.Copy(sslConfigSet.ParamDesc.pSslHash, hash, 0, hash.Length);
                            var appId = sslConfigSet.ParamDesc.AppId;
                            var storeName = sslConfigSet.ParamDesc
                                .pSslCertStoreName;
                            // IpPort is set to the caller's endpoint object and is not read back
                            // from the native key.
                            result = new SslCertificateInfo
                            {
                                AppId = appId,
                                Hash = hash,
                                StoreName = storeName,
                                IpPort = ipPort
                            };
                        }
                        finally
                        {
                            Marshal.FreeCoTaskMem(buffer);
                        }
                    }
                    else ThrowWin32ExceptionIfError(retVal);
                }
                finally
                {
                    // Runs on every exit path, including the early return and any exception from
                    // ThrowWin32ExceptionIfError.
                    Marshal.FreeCoTaskMem(allocatedQueryInfo);
                    if (sockAddrHandle.IsAllocated)
                        sockAddrHandle.Free();
                }
            });
            // result was assigned inside the lambda, which CallHttpApi runs synchronously before
            // this line.
            return result;
        }

        /// <summary>
        /// Queries all SSL certificate info configured on the system.
        /// </summary>
        public static SslCertificateInfo[] QuerySslCertificateInfo()
        {
            // Collects bindings in the order the native enumeration yields them; the array is
            // empty when the first query already reports no more items.
            var result = new List<SslCertificateInfo>();
            CallHttpApi(() =>
            {
                // Index passed as dwToken; it advances only after an entry has been read. Example:
                // after two entries, maxIndex is 2, and the third query asks for index 2.
                uint maxIndex = 0;
                uint retVal;
                do
                {
                    // Next-mode query: KeyDesc stays zeroed and only dwToken selects the entry.
                    var queryInfo = new HTTP_SERVICE_CONFIG_SSL_QUERY
                    {
                        QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryNext,
                        dwToken = maxIndex
                    };
                    // A fresh query block is allocated in each iteration and freed in that
                    // iteration's finally.
                    var allocatedQueryInfo = Marshal.AllocCoTaskMem(
                        Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_QUERY)));
                    Marshal.StructureToPtr(queryInfo, allocatedQueryInfo, false);
                    IntPtr buffer = IntPtr.Zero;
                    int bufferSize = 0;
                    try
                    {
                        var size = Marshal.SizeOf(queryInfo);
                        retVal = HttpQueryServiceConfiguration(
                            IntPtr.Zero,
                            HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                            allocatedQueryInfo,
                            size,
                            buffer,
                            bufferSize,
                            out bufferSize,
                            IntPtr.Zero);
                        // No entry at this index means the list is exhausted; returning from the
                        // lambda ends the loop after the finally frees the query block.
                        if (ERROR_NO_MORE_ITEMS == retVal)
                            return;
                        if (ERROR_INSUFFICIENT_BUFFER == retVal)
                        {
                            buffer = Marshal.AllocCoTaskMem(bufferSize);
                            try
                            {
                                retVal = HttpQueryServiceConfiguration(
                                    IntPtr.Zero,
                                    HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                                    allocatedQueryInfo,
                                    size,
                                    buffer,
                                    bufferSize,
                                    out bufferSize,
                                    IntPtr.Zero);
                                // An error on the sized call throws out of the method, so entries
                                // collected so far are not returned.
                                ThrowWin32ExceptionIfError(retVal);
                                var sslConfigSet = (HTTP_SERVICE_CONFIG_SSL_SET)Marshal.PtrToStructure(
                                    buffer, typeof(HTTP_SERVICE_CONFIG_SSL_SET));
                                var hash = new byte[sslConfigSet.ParamDesc.SslHashLength];
                                Marshal.Copy(sslConfigSet.ParamDesc.pSslHash, hash, 0, hash.Length);
                                var appId = sslConfigSet.ParamDesc.AppId;
                                var storeName = sslConfigSet.ParamDesc
                                    .pSslCertStoreName;
                                // The endpoint is decoded from the sockaddr pointer inside the
                                // native buffer, so this must run before that buffer is freed.
                                var ipPort = ReadSockaddrStructure(
                                    sslConfigSet.KeyDesc.pIpPort);
                                var item = new SslCertificateInfo
                                {
                                    AppId = appId,
                                    Hash = hash,
                                    StoreName = storeName,
                                    IpPort = ipPort
                                };
                                result.Add(item);
                                ++maxIndex;
                                // In a do-while, continue jumps to the condition; retVal is
                                // NOERROR after the successful second call, so the loop moves on
                                // to the next index.
                                continue;
                            }
                            finally
                            {
                                Marshal.FreeCoTaskMem(buffer);
                            }
                        }
                        // Reached only when the first call returned neither handled code; any
                        // non-zero status throws here.
                        ThrowWin32ExceptionIfError(retVal);
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(allocatedQueryInfo);
                    }
                } while (retVal == NOERROR);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Plain data holder for one binding; its values are copies that do not depend on native
        /// memory.
        /// </summary>
        public class SslCertificateInfo
        {
            public byte[] Hash { get; set; }
            public Guid AppId { get; set; }
            public string StoreName { get; set; }
            public IPEndPoint IpPort { get; set; }
        }
        #endregion

        #region Query URL ACL +

        /// <summary>
        /// Queries the URI information.
        /// </summary>
        public static IReadOnlyList<string> QueryUriInfo()
        {
            // Gathers the URL prefixes of all URL ACL entries in enumeration order; the security
            // descriptors are not returned.
            var uris = new List<string>();
            CallHttpApi(() =>
            {
                // Same index-driven enumeration as the SSL version, but run against the URL ACL
                // configuration.
                uint maxIndex = 0;
                uint retVal;
                do
                {
                    var query = new HTTP_SERVICE_CONFIG_URLACL_QUERY();
                    query.QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryNext;
                    query.dwToken = maxIndex;
                    var queryInfoPtr = Marshal.AllocCoTaskMem(
                               Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_QUERY)));
                    Marshal.StructureToPtr(query, queryInfoPtr, false);
                    IntPtr buffer = IntPtr.Zero;
                    int bufferSize = 0;
                    try
                    {
                        var size = Marshal.SizeOf(query);
                        retVal = HttpQueryServiceConfiguration(
                            IntPtr.Zero,
                            HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                            queryInfoPtr,
                            size,
                            buffer,
                            bufferSize,
                            out bufferSize,
                            IntPtr.Zero);
                        // Here break (not return) leaves the do-while directly; the finally still
                        // frees the query block.
                        if (ERROR_NO_MORE_ITEMS == retVal)
                            break;
                        if (ERROR_INSUFFICIENT_BUFFER == retVal)
                        {
                            buffer = Marshal.AllocCoTaskMem(bufferSize);
                            try
                            {
                                retVal = HttpQueryServiceConfiguration(
                                    IntPtr.Zero,
                                    HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                                    queryInfoPtr,
                                    size,
                                    buffer,
                                    bufferSize,
                                    out bufferSize,
                                    IntPtr.Zero);
                                ThrowWin32ExceptionIfError(retVal);
                                // Only KeyDesc.pUrlPrefix is kept. PtrToStructure creates it as a
                                // managed string, so it outlives the buffer freed below.
                                var sslConfigSet = (HTTP_SERVICE_CONFIG_URLACL_SET)Marshal.PtrToStructure(
                                    buffer, typeof(HTTP_SERVICE_CONFIG_URLACL_SET));
                                uris.Add(sslConfigSet.KeyDesc.pUrlPrefix);
                                ++maxIndex;
                                // Jumps to the loop condition, which holds because the second call
                                // returned NOERROR.
                                continue;
                            }
                            finally
                            {
                                Marshal.FreeCoTaskMem(buffer);
                            }
                        }
                        ThrowWin32ExceptionIfError(retVal);
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(queryInfoPtr);
                    }
                } while (retVal == NOERROR);
            });
            return uris;
        }
        #endregion

        #region Bind Certificate
        /// <summary>
        /// Binds the specified certificate (via the certificate hash).
        /// </summary>
        /// <param name="ipPort">The ip port.</param>
        /// <param name="hash">The certificate hash.</param>
        /// <param name="storeName">Name of the store.</param>
        /// <param name="appId">The application identifier.</param>
        /// <exception cref="ArgumentNullException">
        /// ipPort
        /// or
        /// hash
        /// </exception>
        public static void BindCertificate(IPEndPoint ipPort, byte[] hash, StoreName storeName, Guid appId)
        {
            // Arguments are checked before the API is initialized, so a null argument never
            // reaches native code.
            if (ipPort == null)
                throw new ArgumentNullException(nameof(ipPort));
            if (hash == null)
                throw new ArgumentNullException(nameof(hash));
            CallHttpApi(() =>
            {
                // Built in managed memory first, then copied into a CoTaskMem block for the native
                // call.
                var sslBindingInfo = new HTTP_SERVICE_CONFIG_SSL_SET();

                var sockAddrHandle = CreateSockaddrStructure(ipPort);
                var sockAddrPtr = sockAddrHandle.AddrOfPinnedObject();
                var sslConfigKey = new HTTP_SERVICE_CONFIG_SSL_KEY(sockAddrPtr);

                var sslConfigParams = new HTTP_SERVICE_CONFIG_SSL_PARAM();
                // Pinned so that pSslHash stays a valid address until the native calls finish; it
                // is freed in the finally.
                var pinnedHash = GCHandle.Alloc(hash, GCHandleType.Pinned);
                sslConfigParams.AppId = appId;
                // Check mode, flags and both revocation values are passed as zero, and the CTL
                // fields stay null.
                sslConfigParams.DefaultCertCheckMode = 0;
                sslConfigParams.DefaultFlags = 0;
                sslConfigParams.DefaultRevocationFreshnessTime = 0;
                sslConfigParams.DefaultRevocationUrlRetrievalTimeout = 0;
                // The enum member's name becomes the store string; for example, StoreName.My gives
                // "My".
                sslConfigParams.pSslCertStoreName = storeName.ToString();
                sslConfigParams.pSslHash = pinnedHash.AddrOfPinnedObject();
                sslConfigParams.SslHashLength = hash.Length;
                sslBindingInfo.ParamDesc = sslConfigParams;
                sslBindingInfo.KeyDesc = sslConfigKey;
                IntPtr buffer = Marshal.AllocCoTaskMem(
                    Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));
                // Copies the struct, including its pointers to the pinned sockaddr and hash, into
                // the block that native code reads.
                Marshal.StructureToPtr(sslBindingInfo, buffer, false );
                try
                {
                    uint retVal;
                    retVal = HttpSetServiceConfiguration(
                        IntPtr.Zero,
                        HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                        buffer,
                        Marshal.SizeOf(sslBindingInfo),
                        IntPtr.Zero);
                    // An existing binding for the same endpoint is replaced. The delete reuses
                    // this buffer, so its key selects that endpoint, and then the set is retried.
                    // If the retried set fails, the endpoint is left with no binding.
                    if (ERROR_ALREADY_EXISTS == retVal)
                    {
                        retVal = HttpDeleteServiceConfiguration(
                            IntPtr.Zero,
                            HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                            buffer,
                            Marshal.SizeOf(sslBindingInfo),
                            IntPtr.Zero);
                        ThrowWin32ExceptionIfError(retVal);
                        retVal = HttpSetServiceConfiguration(
                            IntPtr.Zero,
                            HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                            buffer,
                            Marshal.SizeOf(sslBindingInfo),
                            IntPtr.Zero);
                        ThrowWin32ExceptionIfError(retVal);
                    }
                    else
                    {
                        ThrowWin32ExceptionIfError(retVal);
                    }
                }
                finally
                {
                    // Frees the native block and both pins on every path, including when a
                    // Win32Exception is thrown.
                    Marshal.FreeCoTaskMem(buffer);
                    if (pinnedHash.IsAllocated)
                        pinnedHash.Free();
                    if (sockAddrHandle.IsAllocated)
                        sockAddrHandle.Free();
                }
            });
        }
        #endregion

        #region Delete Certificate Bindings
        /// <summary>
        /// Removes any certificate bindings for the specified IP/port.
        /// </summary>
        /// <param name="ipPorts">The ip ports.</param>
        public static void DeleteCertificateBinding(params IPEndPoint[] ipPorts)
        {
            // Null or empty input returns without initializing the API.
            if (ipPorts == null || ipPorts.Length == 0)
                return;
            CallHttpApi(() =>
            {
                // Endpoints are deleted in order under one initialization; the first non-zero
                // result throws and stops the loop, and endpoints handled before it stay unbound.
                foreach (var ipPort in ipPorts)
                {
                    var sslBindingInfo = new HTTP_SERVICE_CONFIG_SSL_SET();
                    var sockAddrHandle = CreateSockaddrStructure(ipPort);
                    var sockAddrPtr = sockAddrHandle.AddrOfPinnedObject();
                    var sslConfigKey = new HTTP_SERVICE_CONFIG_SSL_KEY(sockAddrPtr);
                    // Only the key is filled; ParamDesc stays zeroed because the endpoint alone
                    // identifies the record to delete.
                    sslBindingInfo.KeyDesc = sslConfigKey;
                    IntPtr buffer = Marshal.AllocCoTaskMem(
                        Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));
                    Marshal.StructureToPtr(sslBindingInfo, buffer, false);
                    try
                    {
                        ThrowWin32ExceptionIfError(
                            HttpDeleteServiceConfiguration(
                                IntPtr.Zero,
                                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                                buffer,
                                Marshal.SizeOf(sslBindingInfo),
                                IntPtr.Zero)
                            );
                    }
                    finally
                    {
                        // Released in each iteration, so each endpoint's block and pin are gone
                        // before the next endpoint is handled.
                        Marshal.FreeCoTaskMem(buffer);
                        if (sockAddrHandle.IsAllocated)
                            sockAddrHandle.Free();
                    }
                }
            });
        }
        #endregion

        #region Utility functions and classes
        /// <summary>
        /// Copies the endpoint's serialized sockaddr bytes into a pinned byte array and returns its
        /// handle. The caller takes the address with AddrOfPinnedObject and must Free the handle
        /// after the native call. Example: an IPv4 endpoint serializes to 16 bytes and an IPv6 one
        /// to 28.
        /// </summary>
        static GCHandle CreateSockaddrStructure(IPEndPoint ipEndPoint)
        {
            // create sockaddr structure
            var sockAddrStructure = ipEndPoint.Serialize();
            byte[] buffer = new byte[sockAddrStructure.Size];
            var sockaddrBufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            for (int i = 0; i < sockAddrStructure.Size; i++)
            {
                buffer[i] = sockAddrStructure[i];
            }

            return sockaddrBufferHandle;
        }

        /// <summary>
        /// Decodes a native sockaddr back into an IPEndPoint. The leading 16-bit family decides how
        /// many bytes to copy, and those bytes go to IPEndPoint.Create on a template of the same
        /// family. Any family other than IPv4 or IPv6 throws ArgumentOutOfRangeException.
        /// </summary>
        static IPEndPoint ReadSockaddrStructure(IntPtr pSockaddrStructure)
        {
            // Family is the first 16-bit field of the sockaddr, for example 2 for
            // AddressFamily.InterNetwork or 23 for InterNetworkV6.
            var addressFamily = (AddressFamily)Marshal.ReadInt16(pSockaddrStructure);
            int lenght;
            IPEndPoint result;
            switch (addressFamily)
            {
                case AddressFamily.InterNetwork:
                    // Size of an IPv4 sockaddr; the IPv6 case uses 28.
                    lenght = 16;
                    result = new IPEndPoint(IPAddress.Any, 0);
                    break;
                case AddressFamily.InterNetworkV6:
                    lenght = 28;
                    result = new IPEndPoint(IPAddress.IPv6Any, 0);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(pSockaddrStructure), "Unknown address family");
            }
            byte[] buffer = new byte[lenght];
            Marshal.Copy(pSockaddrStructure, buffer, 0, lenght);
            // Created with the Unspecified family, but the loop below overwrites every byte,
            // family field included, so the copied family is what Create sees.
            var socketAddress = new System.Net.SocketAddress(
                System.Net.Sockets.AddressFamily.Unspecified, lenght);
            for (int i = 0; i < lenght; i++)
                socketAddress[i] = buffer[i];
            // The template endpoint only provides the Create method; the address and port of the
            // result come from the copied bytes.
            return (IPEndPoint)result.Create(socketAddress);
        }

        /// <summary>
        /// Turns any non-zero native status into a Win32Exception carrying that code; NOERROR (0)
        /// passes silently.
        /// </summary>
        static void ThrowWin32ExceptionIfError(uint retVal)
        {
            if (retVal != NOERROR)
                throw new Win32Exception(Convert.ToInt32(retVal));
        }

        /// <summary>
        /// Every public method goes through here: initialize in configuration mode, run the body,
        /// then terminate in finally even if the body throws. If HttpInitialize fails, the body
        /// never runs and HttpTerminate is not called. The result of HttpTerminate is ignored.
        /// </summary>
        static void CallHttpApi(Action body)
        {
            ThrowWin32ExceptionIfError(HttpInitialize(
                HttpApiVersion, HTTP_INITIALIZE_CONFIG, IntPtr.Zero));
            try
            {
                body.Invoke();
            }
            finally
            {
                HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
            }
        }
        #endregion

        #endregion

    }
}
