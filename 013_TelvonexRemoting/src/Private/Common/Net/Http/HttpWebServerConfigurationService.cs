using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Private.Common.Net.Http
{
	public class HttpWebServerConfigurationService : IHttpWebServerConfigurationService
	{
		/// <summary>
		/// Win32 codes compared with HTTP API return values: ERROR_FILE_NOT_FOUND is tolerated by
		/// the remove methods, and ERROR_ALREADY_EXISTS triggers delete-and-retry in the set
		/// methods.
		/// </summary>
		private static int NOERROR = 0;
		private static int ERROR_FILE_NOT_FOUND = 2;
		private static int ERROR_ALREADY_EXISTS = 183;

		/// <summary>
		/// Passed to both HttpInitialize and HttpTerminate, so each method opens and closes a
		/// configuration-only session.
		/// </summary>
		private const uint HTTP_INITIALIZE_CONFIG = 2;
		private const uint HTTP_SERVICE_CONFIG_SSL_FLAG_USE_DS_MAPPER = 1;
		private const uint HTTP_SERVICE_CONFIG_SSL_FLAG_NEGOTIATE_CLIENT_CERT = 2;
		private const uint HTTP_SERVICE_CONFIG_SSL_FLAG_NO_RAW_FILTER = 4;

		/// <summary>
		/// Every HttpInitialize call here requests version 1.0.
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

		[DllImport("httpapi.dll", SetLastError = true)]
		private static extern uint HttpInitialize(HTTPAPI_VERSION Version, uint Flags, IntPtr pReserved);

		/// <summary>
		/// The implicit numbering 0..3 mirrors the native enum, so the members must not be
		/// reordered or have entries inserted.
		/// </summary>
		enum HTTP_SERVICE_CONFIG_ID	: int
		{
			HttpServiceConfigIPListenList = 0 ,
			HttpServiceConfigSSLCertInfo ,
			HttpServiceConfigUrlAclInfo ,
			HttpServiceConfigMax
		};

		[StructLayout(LayoutKind.Sequential)]
		struct HTTP_SERVICE_CONFIG_IP_LISTEN_PARAM
		{
			public ushort AddrLength;
			public IntPtr pAddress;
		}

		/// <summary>
		/// Key for SSL bindings: pIpPort points at a serialized socket address buffer that must
		/// stay pinned until the native call returns.
		/// </summary>
		struct HTTP_SERVICE_CONFIG_SSL_KEY
		{
			public IntPtr pIpPort;
		}

		/// <summary>
		/// Field order and types must match the native layout because StructureToPtr copies it
		/// field by field; the string fields are marshalled as wide-character pointers.
		/// </summary>
		[StructLayout(LayoutKind.Sequential,CharSet=CharSet.Unicode)]
		struct HTTP_SERVICE_CONFIG_SSL_PARAM
		{
			public int SslHashLength;
			public IntPtr pSslHash;
			public Guid AppId;	
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pSslCertStoreName;
			public uint DefaultCertCheckMode;
			public int DefaultRevocationFreshnessTime;
			public int DefaultRevocationUrlRetrievalTimeout;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pDefaultSslCtlIdentifier;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pDefaultSslCtlStoreName;
			public uint DefaultFlags;
		}

		/// <summary>
		/// Key and parameters form one block, and its marshalled size is the length handed to both
		/// Set and Delete.
		/// </summary>
		struct HTTP_SERVICE_CONFIG_SSL_SET
		{
			public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
			public HTTP_SERVICE_CONFIG_SSL_PARAM ParamDesc;
		}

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
		/// The key names the URL prefix and the param carries the SDDL string that grants access to
		/// it.
		/// </summary>
		struct HTTP_SERVICE_CONFIG_URLACL_SET
		{
			public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
			public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
		}

		/// <summary>
		/// ServiceIntPtr and pOverlapped are always IntPtr.Zero here, so each call completes
		/// synchronously.
		/// </summary>
		[DllImport("httpapi.dll", SetLastError = true)]
		private static extern uint HttpSetServiceConfiguration(IntPtr ServiceIntPtr,
			HTTP_SERVICE_CONFIG_ID ConfigId,
			IntPtr	pConfigInformation,
			int ConfigInformationLength,
			IntPtr pOverlapped);

		[DllImport("httpapi.dll", SetLastError = true)]
		private static extern uint HttpDeleteServiceConfiguration(IntPtr ServiceIntPtr,
			HTTP_SERVICE_CONFIG_ID ConfigId,
			IntPtr pConfigInformation,
			int ConfigInformationLength,
			IntPtr pOverlapped);

		[DllImport("httpapi.dll", SetLastError = true)]
		private static extern uint HttpTerminate(uint Flags,IntPtr pReserved);

		/// <summary>
		/// Accepts a hex thumbprint such as "0A1F…", converts it to raw bytes and binds those bytes
		/// to the port.
		/// </summary>
		public void BindCertificate(int port, string thumbprintText)
		{
			byte[] thumbprint = ToByteArray(thumbprintText);

			BindCertificate(port, thumbprint);
		}

		public string TryGetCertificateThumprint(int port)
		{
			var certInfo = HttpApiSslCert.QuerySslCertificateInfo(new IPEndPoint(IPAddress.Parse("0.0.0.0"), port));
			var thumbprint = certInfo?.Hash;
			if (thumbprint != null) {
				return ToString(thumbprint);
			}

			return null;
		}

		/// <summary>
		/// Writes two uppercase hex digits per byte: {0x0A, 0x1F} becomes "0A1F", and an empty
		/// array gives an empty string.
		/// </summary>
		private static string ToString(byte[] hexArray)
		{
			StringBuilder builder = new StringBuilder();

			for (int index = 0; index < hexArray.Length; index++) {
				builder.Append(hexArray[index].ToString("X2"));
			}
			
			return builder.ToString();
		}

		/// <summary>
		/// Inverse of ToString: "0a1F" becomes {0x0A, 0x1F}. The length is halved with integer
		/// division, so a trailing odd character is ignored, and Convert.ToByte throws
		/// FormatException on a non-hex pair.
		/// </summary>
		private static byte[] ToByteArray(string hexText)
		{
			byte[] bytes = new byte[hexText.Length / 2];
			for (int index = 0; index < bytes.Length; index++) {
				bytes[index] = Convert.ToByte(hexText.Substring(index * 2, 2), 16);
			}

			return bytes;
		}

		public void BindCertificate(int port, byte[] thumbprint)
		{
			string ip = "0.0.0.0";

			uint retval=(uint)NOERROR;

			retval = HttpInitialize(new HTTPAPI_VERSION(1, 0), HTTP_INITIALIZE_CONFIG, IntPtr.Zero);

			if (NOERROR == retval) {

				HTTP_SERVICE_CONFIG_SSL_SET configSslSet = new HTTP_SERVICE_CONFIG_SSL_SET();

				HTTP_SERVICE_CONFIG_SSL_KEY sslKey = new HTTP_SERVICE_CONFIG_SSL_KEY();
				HTTP_SERVICE_CONFIG_SSL_PARAM sslParam = new HTTP_SERVICE_CONFIG_SSL_PARAM();

				//serialize address
				var ipEndpoint = new IPEndPoint(IPAddress.Parse(ip), port);
				// Serialize yields the socket address bytes (family, port, address) that pIpPort
				// must point to.
				var sockAddress = ipEndpoint.Serialize();

				//copy address to byte[]...
				var addressBytes = new byte[sockAddress.Size];
				// Pinned so the address stays in place while the native calls read it through
				// pIpPort; it is freed only after the last call.
				GCHandle pinnedArray = GCHandle.Alloc(addressBytes, GCHandleType.Pinned);
				for (int i = 0; i < sockAddress.Size; i++)
					addressBytes[i] = sockAddress[i];

				//from address struc								
				sslKey.pIpPort = pinnedArray.AddrOfPinnedObject();

				//pin thumbprint and form thumbprint struct....
				GCHandle pinnedThumbprint = GCHandle.Alloc(thumbprint, GCHandleType.Pinned);

				// A fresh AppId is generated on every call, so a recreated binding gets a new id
				// each time.
				sslParam.AppId = Guid.NewGuid();
				sslParam.DefaultCertCheckMode = 0;
				// The binding asks clients for a certificate during negotiation.
				sslParam.DefaultFlags = HTTP_SERVICE_CONFIG_SSL_FLAG_NEGOTIATE_CLIENT_CERT;
				sslParam.DefaultRevocationFreshnessTime = 0;
				sslParam.DefaultRevocationUrlRetrievalTimeout = 0;
				sslParam.pSslCertStoreName = StoreName.My.ToString();
				sslParam.pSslHash = pinnedThumbprint.AddrOfPinnedObject();
				sslParam.SslHashLength = thumbprint.Length;

				configSslSet.ParamDesc = sslParam;
				configSslSet.KeyDesc = sslKey;

				// Unmanaged copy of the set that still holds raw pointers to the pinned address
				// and thumbprint, so those pins must outlive every call that uses this buffer.
				var pInputConfigInfo = Marshal.AllocCoTaskMem(
					Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));

				Marshal.StructureToPtr(configSslSet, pInputConfigInfo, false);

				//if a binding already exists, delete it and set it again...
				retval = HttpSetServiceConfiguration(IntPtr.Zero,
					HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
					pInputConfigInfo,
					Marshal.SizeOf(configSslSet),
					IntPtr.Zero);

				// On ERROR_ALREADY_EXISTS, delete the binding with the same key and set it again;
				// if the delete fails, its code is the one thrown.
				if (ERROR_ALREADY_EXISTS == retval) {
					retval = HttpDeleteServiceConfiguration(IntPtr.Zero,
						HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
						pInputConfigInfo,
						Marshal.SizeOf(configSslSet),
						IntPtr.Zero);
					if (NOERROR == retval) {

						retval = HttpSetServiceConfiguration(IntPtr.Zero,
							HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
							pInputConfigInfo,
							Marshal.SizeOf(configSslSet),
							IntPtr.Zero);
					}
				}

				// Cleanup runs after a successful HttpInitialize and before the return code is
				// checked below.
				Marshal.FreeCoTaskMem(pInputConfigInfo);
				pinnedArray.Free();
				pinnedThumbprint.Free();
				HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
			}

			// Reports either HttpInitialize's failure or the result of the last set or delete.
			if (NOERROR != retval) {
				throw new Win32Exception(Convert.ToInt32(retval));
			}
		}


		public void RemoveCertificateBinding(int port)
		{
			string ip = "0.0.0.0";

			uint retval = (uint)NOERROR;

			retval = HttpInitialize(new HTTPAPI_VERSION(1, 0), HTTP_INITIALIZE_CONFIG, IntPtr.Zero);

			if (NOERROR == retval) {
				HTTP_SERVICE_CONFIG_SSL_SET configSslSet = new HTTP_SERVICE_CONFIG_SSL_SET();

				HTTP_SERVICE_CONFIG_SSL_KEY sslKey = new HTTP_SERVICE_CONFIG_SSL_KEY();
				HTTP_SERVICE_CONFIG_SSL_PARAM sslParam = new HTTP_SERVICE_CONFIG_SSL_PARAM();

				//serialize address
				var ipEndpoint = new IPEndPoint(IPAddress.Parse(ip), port);
				var sockAddress = ipEndpoint.Serialize();

				//copy address to byte[]...
				var addressBytes = new byte[sockAddress.Size];
				GCHandle pinnedArray = GCHandle.Alloc(addressBytes, GCHandleType.Pinned);
				for (int i = 0; i < sockAddress.Size; i++)
					addressBytes[i] = sockAddress[i];

				//from address struc								
				sslKey.pIpPort = pinnedArray.AddrOfPinnedObject();

				var thumbprint = new byte[20]; //empty thumbprint
				GCHandle pinnedThumbprint = GCHandle.Alloc(thumbprint, GCHandleType.Pinned);

				sslParam.AppId = Guid.NewGuid();
				sslParam.DefaultCertCheckMode = 0;
				sslParam.DefaultFlags = HTTP_SERVICE_CONFIG_SSL_FLAG_NEGOTIATE_CLIENT_CERT;
				sslParam.DefaultRevocationFreshnessTime = 0;
				sslParam.DefaultRevocationUrlRetrievalTimeout = 0;
				sslParam.pSslCertStoreName = StoreName.My.ToString();
				sslParam.pSslHash = pinnedThumbprint.AddrOfPinnedObject();
				sslParam.SslHashLength = thumbprint.Length;

				configSslSet.ParamDesc = sslParam;
				configSslSet.KeyDesc = sslKey;

				var pInputConfigInfo = Marshal.AllocCoTaskMem(
					Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)));

				Marshal.StructureToPtr(configSslSet, pInputConfigInfo, false);

				retval = HttpDeleteServiceConfiguration(IntPtr.Zero,
					HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
					pInputConfigInfo,
					Marshal.SizeOf(configSslSet),
					IntPtr.Zero);

				Marshal.FreeCoTaskMem(pInputConfigInfo);
				pinnedArray.Free();
				pinnedThumbprint.Free();
				HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
			}

			if (NOERROR != retval && ERROR_FILE_NOT_FOUND != retval) {
				throw new Win32Exception(Convert.ToInt32(retval));
			}
		}

		/// <summary>
		/// Builds the same SDDL form as ReserveServerUriForSid for the current user's SID and
		/// removes that reservation; without a user SID, the descriptor ends with an empty SID.
		/// </summary>
		public void RemoveReservationServerUriForCurrentUser(string uri)
		{
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			string userSid = identity != null && identity.User != null ? identity.User.ToString() : String.Empty;
			// "D:(A;;GX;;;SID)" is an SDDL DACL with a single allow entry that gives generic
			// execute to that SID.
			string sd = String.Format(CultureInfo.InvariantCulture, "D:(A;;GX;;;{0})", userSid);

			RemoveReservationServerUri(uri, sd);
		}

		public IReadOnlyList<string> QueryUri()
		{
			return HttpApiSslCert.QueryUriInfo();
		}

		public void ReserveServerUriForCurrentUser(string uri)
		{
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			string userSid = identity != null && identity.User != null ? identity.User.ToString() : String.Empty;
			ReserveServerUriForSid(uri, userSid);
		}

		/// <summary>
		/// Resolves an account name to its SID first; Translate throws when the name cannot be
		/// mapped.
		/// </summary>
		public void ReserveServerUriForUser(string uri, string userName)
		{
			NTAccount account = new NTAccount(userName);
			string sid = account.Translate(typeof(System.Security.Principal.SecurityIdentifier)).ToString();
			ReserveServerUriForSid(uri, sid);
		}

		public void ReserveServerUriForSid(string uri, string sid)
		{
			string sd = String.Format(CultureInfo.InvariantCulture, "D:(A;;GX;;;{0})", sid);
			ReserveServerUri(uri, sd);
		}

		/// <summary>
		/// Reserves the URL prefix with the given SDDL; an existing reservation for the prefix is
		/// deleted and re-added, so the new descriptor replaces the old one.
		/// </summary>
		public void ReserveServerUri(string uri, string securityDescriptor)
		{
			uint retval = (uint)NOERROR;

			retval = HttpInitialize(new HTTPAPI_VERSION(1, 0), HTTP_INITIALIZE_CONFIG, IntPtr.Zero);

			if (NOERROR == retval) {

				HTTP_SERVICE_CONFIG_URLACL_KEY urlAclKey = new HTTP_SERVICE_CONFIG_URLACL_KEY(uri);
				HTTP_SERVICE_CONFIG_URLACL_PARAM urlAclParam = new HTTP_SERVICE_CONFIG_URLACL_PARAM(securityDescriptor);
				HTTP_SERVICE_CONFIG_URLACL_SET urlAclConfigSet = new HTTP_SERVICE_CONFIG_URLACL_SET();
				urlAclConfigSet.KeyDesc = urlAclKey;
				urlAclConfigSet.ParamDesc = urlAclParam;


				// Holds the marshalled key and param, with both strings as native pointers inside
				// this buffer.
				var pInputConfigInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_URLACL_SET)));

				Marshal.StructureToPtr(urlAclConfigSet, pInputConfigInfo, false);

				retval = HttpSetServiceConfiguration(IntPtr.Zero,
					HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
					pInputConfigInfo,
					Marshal.SizeOf(urlAclConfigSet),
					IntPtr.Zero);

				// Same delete-and-retry as BindCertificate; a failed delete's code is what gets
				// thrown.
				if (ERROR_ALREADY_EXISTS == retval) {
					retval = HttpDeleteServiceConfiguration(IntPtr.Zero,
						HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
						pInputConfigInfo,
						Marshal.SizeOf(urlAclConfigSet),
						IntPtr.Zero);

					if (NOERROR == retval) {
						retval = HttpSetServiceConfiguration(IntPtr.Zero,
							HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
							pInputConfigInfo,
							Marshal.SizeOf(urlAclConfigSet),
							IntPtr.Zero);
					}
				}

				Marshal.FreeCoTaskMem(pInputConfigInfo);
				HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
			}

			if (NOERROR != retval) {
				throw new Win32Exception(Convert.ToInt32(retval));
			}
		}

		/// <summary>
		/// Deletes the reservation keyed by the prefix; ERROR_FILE_NOT_FOUND is ignored, so
		/// removing an absent reservation succeeds.
		/// </summary>
		public void RemoveReservationServerUri(string uri, string securityDescriptor)
		{
			uint retval = (uint)NOERROR;

			retval = HttpInitialize(new HTTPAPI_VERSION(1, 0), HTTP_INITIALIZE_CONFIG, IntPtr.Zero);

			if (NOERROR == retval) {
				HTTP_SERVICE_CONFIG_URLACL_KEY urlAclKey = new HTTP_SERVICE_CONFIG_URLACL_KEY(uri);
				HTTP_SERVICE_CONFIG_URLACL_PARAM urlAclParam = new HTTP_SERVICE_CONFIG_URLACL_PARAM(securityDescriptor);
				HTTP_SERVICE_CONFIG_URLACL_SET urlAclConfigSet = new HTTP_SERVICE_CONFIG_URLACL_SET();
				urlAclConfigSet.KeyDesc = urlAclKey;
				urlAclConfigSet.ParamDesc = urlAclParam;


				var pInputConfigInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_URLACL_SET)));

				Marshal.StructureToPtr(urlAclConfigSet, pInputConfigInfo, false);

				retval = HttpDeleteServiceConfiguration(IntPtr.Zero,
					HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
					pInputConfigInfo,
					Marshal.SizeOf(urlAclConfigSet),
					IntPtr.Zero);

				Marshal.FreeCoTaskMem(pInputConfigInfo);
				HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
			}

			if (NOERROR != retval && ERROR_FILE_NOT_FOUND != retval) {
				throw new Win32Exception(Convert.ToInt32(retval));
			}
		}
	}
}
