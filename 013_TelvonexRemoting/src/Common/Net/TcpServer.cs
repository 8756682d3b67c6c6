using System;
using System.Net;
using System.Net.Sockets;

namespace Telvonex.Remoting.Common.Net
{
	/// <summary>
	/// Methods for listening for incoming TCP connections.
	/// </summary>
	public class TcpServer : IDisposable
	{
		/// <summary>
		/// The base class reports IPAddress.Any with port 0, so LocalPort is 0 unless LocalEndPoint
		/// is overridden.
		/// </summary>
		private static readonly IPEndPoint DefaultEndPoint = new IPEndPoint(IPAddress.Any, 0);

		/// <summary>
		/// Gets the endpoint where the server can be reached.
		/// </summary>
		public virtual IPEndPoint LocalEndPoint
		{
			get { return DefaultEndPoint; }
		}

		/// <summary>
		/// Returns the port.
		/// </summary>
		public virtual int LocalPort
		{
			get { return LocalEndPoint.Port; }
		}

		/// <summary>
		/// Stops server and disposes all resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Nothing to release in the base class; overrides add their own cleanup.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
