/*
 * Enumerates a disk's position as internal or external, with Unknown as a third value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Web;

namespace IxtaLin.Nvr.Disk
{
    public enum DiskPosition
    {
        Internal,
        External,
        Unknown
    }
}
