/*
 * Writes a gzip-compressed tar archive into a stream that the caller supplies and keeps open. Each
 * added entry is a 512-byte ustar header followed by its data, zero-padded up to a multiple of 512
 * bytes. AddNodeserverConfig writes a generated text file, and AddResources writes two embedded
 * bundle zips and then appends the decompressed bytes of an embedded gzip resource. Dispose writes
 * the two zero blocks that end a tar archive and then flushes and closes the gzip layer. All
 * entries must be added before Dispose; the finalizer writes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;


namespace Telvonex.Aiv.Windows.Logic.Private
{
	internal class AivAcapGenerator : IDisposable
	{
		private readonly string applicationName;
		private readonly Version applicationVersion;
		private readonly SecureString domainKey;
		/// <summary>
		/// 512 zero bytes, reused for both entry padding and the end-of-archive blocks.
		/// </summary>
		private readonly byte[] tarPadding;
		/// <summary>
		/// Set to null by Dispose, which makes a second Dispose a no-op.
		/// </summary>
		private GZipStream eap;

		public AivAcapGenerator(string applicationName, SecureString domainKey, Stream stream)
		{
			Parameter.RequiresNotNullOrWhiteSpace(applicationName);
			Parameter.RequiresNotNull(domainKey);
			Parameter.Requires(domainKey.Length > 0);
			Parameter.RequiresNotNull(stream);

			this.applicationName = applicationName;
			this.applicationVersion = new Version(1, 0);
			this.domainKey = domainKey;
			this.tarPadding = new byte[512];
			Array.Clear(this.tarPadding, 0, this.tarPadding.Length);
			// leaveOpen is true, so disposing the gzip layer leaves the caller's stream open.
			this.eap = new GZipStream(stream, CompressionMode.Compress, true);
		}

		~AivAcapGenerator()
		{
		    Dispose(false);
		}

	    public string GetFilename(AivAcapArchitecture arch)
		{
			// The version is always 1.0, so for example name "aiv" gives "aiv_1_0_<arch>.eap".
			return string.Format("{0}_{1}_{2}_{3}.eap",
				this.applicationName,
			    this.applicationVersion.Major,
			    this.applicationVersion.Minor,
			    arch);
		}

		/// <summary>
		/// Builds one line per item: "!domain_key &lt;key&gt;", then "!nodeid &lt;id&gt;" when an
		/// id is given, then "&lt;id&gt; &lt;ip&gt;" for each map entry, each ending in "\n", and
		/// stores the UTF-8 bytes as nodeserver.config.
		/// </summary>
		public void AddNodeserverConfig(string myNodeId, IDictionary<string, string> mapIdToIp)
		{
			string nodeserverConfig = string.Empty;

			IntPtr ptr = IntPtr.Zero;
			try
			{
				// The key is copied to unmanaged memory only while the line is built; the finally
				// block zeroes and frees that copy.
				ptr = Marshal.SecureStringToGlobalAllocUnicode(this.domainKey);
				nodeserverConfig += string.Format("!domain_key {0}\n", Marshal.PtrToStringUni(ptr));
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			}

			if (myNodeId != null)
			{
				nodeserverConfig += string.Format("!nodeid {0}\n", myNodeId);
			}

			if (mapIdToIp != null)
			{
				foreach (KeyValuePair<string, string> entry in mapIdToIp)
				{
					nodeserverConfig += string.Format("{0} {1}\n", entry.Key, entry.Value);
				}
			}

			byte[] data = Encoding.UTF8.GetBytes(nodeserverConfig);
			this.AddFile("nodeserver.config", data);
		}

		public void AddResources(AivAcapArchitecture arch)
		{
			Log.Debug("Adding resources for architecture: {0}", arch);
			
			string bundleResourceName;
			string deviceMonitorBundleResourceName;
			// For each architecture, two entries are written, for example
			// AivManagerBundle-<arch>.zip and DeviceMonitorBundle-<arch>.zip, both under
			// bundle_archive/.
			bundleResourceName = string.Format("AivManagerBundle-{0}.zip", arch);
			deviceMonitorBundleResourceName = string.Format("DeviceMonitorBundle-{0}.zip", arch);
			string bundleResourcePath = "Bundles." + bundleResourceName;
			string deviceMonitorBundleResourcePath = "Bundles." + deviceMonitorBundleResourceName;

			AddStream(StreamFromResource(bundleResourcePath), bundleResourceName, "bundle_archive/");
			AddStream(StreamFromResource(deviceMonitorBundleResourcePath), deviceMonitorBundleResourceName, "bundle_archive/");

			// The decompressed bytes are copied into the archive as they are, with no header or
			// padding of their own.
			var dawn = new GZipStream(StreamFromResource(string.Format("Dawn.{0}", this.GetFilename(arch))), CompressionMode.Decompress);
			dawn.CopyTo(this.eap);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing && this.eap != null)
			{
				this.WriteTarEofMarker();
				this.eap.Dispose();
				this.eap = null;
			}
		}

		private static Stream StreamFromResource(string resourceName)
		{
			// Get an instance of currently executing assembly.
			var assembly = Assembly.GetExecutingAssembly();
			// Resource names are prefixed with this assembly's name and ".Resources.".
			string resourcePath = string.Format("{0}.Resources.{1}", assembly.GetName().Name, resourceName);

			return assembly.GetManifestResourceStream(resourcePath);
		}

		private void AddDirectory(string path)
		{
			// Backslashes become forward slashes and a trailing slash is added, and the entry is
			// written with typeflag '5' (directory) and size 0.
			path = path.Replace('\\', '/');
			if (!path.EndsWith("/"))
			{
				path += "/";
			}

			// Mode 0x1ED is decimal 493, which WriteTarHeader writes in octal as "0000755".
			this.WriteTarHeader(path, 0x1ED, 0x0, DateTime.Now, '5');
		}

		private void AddFile(string path, string prefix = null)
		{
			var fileInfo = new FileInfo(path);
			// Only the file's own name is kept; its folders are dropped before the prefix is
			// added.
			string modifiedPath = fileInfo.Name;
			if (prefix != null)
			{
				modifiedPath = prefix + modifiedPath;
			}

			var file = new FileStream(path, FileMode.Open);

			this.WriteTarHeader(modifiedPath, 0x1A4, file.Length, fileInfo.LastWriteTime, '0');
			this.WriteTarPaddedStream(file);
			Log.Debug("Added {0}", modifiedPath);
		}

		private void AddStream(Stream stream, string fileName, string prefix = null)
		{
			if (prefix != null)
			{
				fileName = prefix + fileName;
			}

			// The size comes from stream.Length before the copy, so the stream must support Length
			// and be positioned at its start, or the header size won't match the bytes written.
			this.WriteTarHeader(fileName, 0x1A4, stream.Length, DateTime.Now, '0');
			this.WriteTarPaddedStream(stream);
			Log.Debug("Added {0}", fileName);
		}

		private void AddFile(string path, byte[] data)
		{
			this.WriteTarHeader(path, 0x1A4, data.Length, DateTime.Now, '0');
			this.WriteTarPaddedData(data);
		}

		private void WriteTarEofMarker()
		{
			// Two 512-byte zero blocks are written, the end marker the tar format expects.
			this.eap.Write(this.tarPadding, 0, this.tarPadding.Length);
			this.eap.Write(this.tarPadding, 0, this.tarPadding.Length);
		}

		private void WriteTarHeader(string name, int mode, long size, DateTime mtime, char typeflag)
		{
			var header = new byte[512];
			var epoch = new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc);
			// The modification time is stored as whole seconds since 1970-01-01 UTC, written in
			// octal and padded to 11 digits.
			double epochOffset = (mtime.ToUniversalTime() - epoch).TotalSeconds;

			string tarMode = Convert.ToString(mode, 8).PadLeft(7, '0');
			string tarSize = Convert.ToString(size, 8).PadLeft(11, '0');
			string tarMtime = Convert.ToString(Convert.ToInt64(epochOffset), 8).PadLeft(11, '0');

			// Clear header.
			Array.Clear(header, 0, header.Length);

			// Write all the different parts of the header.
			Encoding.ASCII.GetBytes(name).CopyTo(header, 0);
			Encoding.ASCII.GetBytes(tarMode).CopyTo(header, 100);
			Encoding.ASCII.GetBytes(tarSize).CopyTo(header, 124);
			Encoding.ASCII.GetBytes(tarMtime).CopyTo(header, 136);
			// The checksum field holds eight spaces while the sum is taken, as the ustar format
			// requires.
			Encoding.ASCII.GetBytes("        ").CopyTo(header, 148);

			// Set the typeflag indicating if this is a normal file/directory/link/whatever.
			header[156] = Convert.ToByte(typeflag);

			// Identify ourselves as a posix11 tarball.
			Encoding.ASCII.GetBytes("ustar").CopyTo(header, 257);
			Encoding.ASCII.GetBytes("00").CopyTo(header, 263);

			// Calculate and write checksum of header.
			UInt32 tarChecksum = 0;
			foreach (byte c in header)
			{
				tarChecksum += c;
			}

			// The mask keeps 18 bits, which always fit the six octal digits written at offset 148.
			tarChecksum &= 0x3FFFF;

			string tarChecksumString = Convert.ToString(tarChecksum, 8).PadLeft(6, '0');
			Encoding.ASCII.GetBytes(tarChecksumString).CopyTo(header, 148);
			// The six digits are followed by a NUL; offset 155 keeps the space written earlier.
			header[154] = Convert.ToByte('\0');

			// Write the finished header.
			this.eap.Write(header, 0, header.Length);
		}

		private void WriteTarPaddedData(byte[] data)
		{
			int size = data.Length;
			if (size > 0)
			{
				// Write file data.
				this.eap.Write(data, 0, size);

				// Write necessary padding to ensure integral sectors.
				this.eap.Write(this.tarPadding, 0, (this.tarPadding.Length - (size % this.tarPadding.Length)) % this.tarPadding.Length);
			}
		}

		private void WriteTarPaddedStream(Stream stream)
		{
			long size = stream.Length;
			// An empty stream writes nothing after its header, which matches the size 0 in that
			// header.
			if (size > 0)
			{
				// Copy the data to the output. 
				stream.CopyTo(this.eap);

				// Write necessary padding to ensure integral sectors.
				this.eap.Write(this.tarPadding, 0, (this.tarPadding.Length - (int)(size % this.tarPadding.Length)) % this.tarPadding.Length);
			}
		}
	}
}
