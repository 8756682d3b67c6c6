using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.TransformTable
{
	/// <summary>
	/// Retrieve Transform Table information from a Device.
	/// </summary>
	public interface ITransformTableClient
	{
		/// <summary>
		/// Gets the reference transform table.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="transformTableDescription">The transform table description.</param>
		Task<TransformTableData> GetTransformTableAsync(BranenorDevice device, TransformTableDescription transformTableDescription, CancellationToken ct);

		/// <summary>
		/// Lists all .csv's in the "Reference Data" folder which are valid transform tables.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task<IList<TransformTableDescription>> ListTransformTablesAsync(BranenorDevice device, CancellationToken ct);
	}
}
