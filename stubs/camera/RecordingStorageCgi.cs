// Camera stand-in: telvonex-cgi/record/storage/{getlimit,setlimit}.cgi (schema 1): the storage limit
// (kB) of each disk of StorageCgi and the space its recordings use. Errors: 110 disk not found,
// 130 size below the minimum (1 GB, 0 means none).
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class RecordingStorageCgi
{
    public sealed class State
    {
        public readonly Dictionary<string, long> Limits = new();
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/record/storage/{call}.cgi", Handle);

    private static IResult Reply(XElement content) => Results.Text(new XElement("RecordingStorageResponse", new XAttribute("SchemaVersion", "1.0"), content).ToString(), "text/xml");

    private static IResult Handle(string call, HttpContext context, CameraState state)
    {
        var q = context.Request.Query;
        var limits = state.Feature<State>();
        var storage = state.Feature<StorageCgi.State>();
        List<(string Id, long Used)> disks;
        lock (storage)
        {
            disks = storage.Disks.Select(d => (d.Id, (long)storage.Recordings.Count(r => r.DiskId == d.Id) * 150_000)).ToList();
        }

        string diskId = q["diskid"];
        if (diskId != null && disks.All(d => d.Id != diskId))
        {
            return Reply(new XElement("GeneralError", new XElement("ErrorCode", 110), new XElement("Description", "Disk not found")));
        }

        lock (limits)
        {
            if (call == "setlimit")
            {
                if (!long.TryParse(q["size"], out long size) || size < 1048576 && size != 0)
                {
                    return Reply(new XElement("GeneralError", new XElement("ErrorCode", 130), new XElement("Description", "Size below minimum")));
                }

                limits.Limits[diskId] = size;
                return Reply(new XElement("GeneralSuccess"));
            }

            return Reply(new XElement("GetStorageLimitsResponse", disks.Where(d => diskId == null || d.Id == diskId).Select(d => new XElement("StorageLimit",
                new XAttribute("diskid", d.Id), new XAttribute("size", limits.Limits.GetValueOrDefault(d.Id, 31166976)), new XAttribute("usedspace", d.Used)))));
        }
    }
}
