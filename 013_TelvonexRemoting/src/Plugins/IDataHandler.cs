using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// Provides means of intercepting incoming messages of different type.
	/// </summary>
	public interface IDataHandler
	{
		/// <summary>
		/// Returns true to indicate that this class can intercept incoming messages of <paramref name="type"/>.
		/// </summary>
		/// <param name="type">Type of incoming. </param>
		bool CanHandle(Type type);

		/// <summary>
		/// Handles incoming data
		/// </summary>
		Task HandleDataAsync(Data data, CallContext context);
	}
}
