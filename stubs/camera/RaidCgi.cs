// Camera stand-in: telvonex-cgi/disks/raid.cgi (JSON getStatus): a recorder's RAID array and its
// disks. While the array service is stopped (State.Running false) it answers 1203 (not running).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class RaidCgi
{
    public sealed class State
    {
        public bool Running = true;
        public string Status = "syncing";
        public int SyncProgress = 40;
    }

    public static void Map(WebApplication app) => app.MapPost("/telvonex-cgi/disks/raid.cgi", async (HttpContext context, CameraState state) =>
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var raid = state.Feature<State>();
        JsonObject reply;
        lock (raid)
        {
            if (request.Method != "getStatus")
            {
                reply = request.Error(2102, "Method not supported");
            }
            else if (!raid.Running)
            {
                reply = request.Error(1203, "The RAID service is not running");
            }
            else
            {
                var components = new JsonArray(Enumerable.Range(1, 3).Select(i => (JsonNode)new JsonObject
                {
                    ["componentId"] = "disk" + i, ["componentStatus"] = "connected", ["serialNumber"] = "SN000" + i, ["capacity"] = 4000,
                }).ToArray());
                reply = request.Data(new JsonObject
                {
                    ["raids"] = new JsonArray(new JsonObject
                    {
                        ["status"] = raid.Status, ["syncProgress"] = raid.SyncProgress, ["syncTimeRemaining"] = 3600,
                        ["raidLevel"] = "raid5", ["components"] = components,
                    }),
                });
            }
        }

        await JsonCgiRequest.WriteAsync(context, reply);
    });
}
