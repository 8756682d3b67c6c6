/*
 * A contract for asynchronously reading an integer version from a BranenorDevice.
 */
using System.Threading.Tasks;

namespace IxtaLin
{
    public interface IVersionInfo
    {
        Task<int> GetVersionAsync(BranenorDevice branenorDevice);
    }
}
