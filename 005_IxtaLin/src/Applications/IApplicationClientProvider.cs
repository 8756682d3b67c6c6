/*
 * The encoding is optional and defaults to null when omitted.
 */
using System.Text;

namespace IxtaLin.Applications;

public interface IApplicationClientProvider
{
    IApplicationClient Provide(Encoding? encoding = null);
}
