/*
 * Declares opening a text stream from a device at a path and query parameters both given by the
 * caller.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.MotionThread
{
    public interface IMotionThreadClient
    {
        Task<StreamReader> GetMotionStreamAsync(BranenorDevice branenorDevice, string path, NameValueCollection parameters, CancellationToken ct);
    }
}
