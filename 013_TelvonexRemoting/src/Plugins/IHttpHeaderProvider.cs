using System;
using System.Collections.Generic;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	///   <para>Interfaces providing a way to produce custom HTTP headers for remote calls. </para>
	/// </summary>
	public interface IHttpHeaderProvider
	{
		/// <summary>
		/// <para>Retrieves additional custom headers for a specific remote uri. </para>
		/// </summary>
		/// <param name="uri">Combination of remote address and interface the client proxy provides access to. </param>
		/// <returns>Headers which will be sent on remote calls using the specified uri.</returns>
		IReadOnlyDictionary<string, string> GetHeaders(Uri uri);
	}
}
