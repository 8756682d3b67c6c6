using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.LensParameters
{
    /// <summary>
    /// Reads lens calibration parameters, combining radial distortion and optical center.
    /// </summary>
    public interface ILensParamClient
    {
        /// <summary>
        /// Pass BranenorDevice to command GetLensParamAsync. GetLensParamAsync then return Task<LensParam>.
        /// </summary>
        /// <param name="device">Pass BranenorDevice to GetLensParamAsync command.</param>
        /// <param name="ct"></param>
        /// <returns>Task<LensParam></returns>
        Task<LensParam> GetLensParamAsync(BranenorDevice device, CancellationToken ct);
    }
}
