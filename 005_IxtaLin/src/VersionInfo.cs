/*
 * Returns the fixed value 3 as the version for any device passed in; the device argument is not
 * read.
 */
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace IxtaLin
{
	internal class VersionInfo : IVersionInfo
	{
		private static readonly int Version = 3;

		public VersionInfo() { }

		public Task<int> GetVersionAsync(BranenorDevice branenorDevice)
		{
			return TaskBuilder.FromResult(Version);
		}
	}
}
