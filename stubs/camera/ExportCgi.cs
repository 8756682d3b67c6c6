// Camera stand-in: telvonex-cgi/record/export/{exportrecording,properties,exporttoexternal,getjobstatus}.cgi
// over the recordings of StorageCgi: the export's time span (clipped to the recording), its video (as
// Matroska, made by Debian's ffmpeg from its test pattern at 640x480 for the span's length), an
// estimated size at 2 Mbit/s, and export jobs to the external disk that finish at once. Errors: 110
// recording not found, 140 start after stop, 20 unknown job, and the external export's ErrorCode
// (ExternalExportError, e.g. a full disk) that starts no job.
using System.Diagnostics;
using System.Globalization;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public static class ExportCgi
{
    public sealed class State
    {
        public readonly HashSet<int> Jobs = new();
        public int NextJob = 1;
        public string ExternalExportError = "ERROR_NONE";
    }

    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/record/export/{call}.cgi", Handle);

    private static IResult Reply(params object[] content) => Results.Text(new XElement("ExportRecordingResponse", new XAttribute("SchemaVersion", "1.0"), content).ToString(), "text/xml");

    private static IResult Error(int code, string description) =>
        Reply(new XElement("GeneralError", new XElement("ErrorCode", code), new XElement("ErrorDescription", description)));

    private static string Time(DateTime time) => time.ToString("yyyy-MM-ddTHH:mm:ss.ffffZ", CultureInfo.InvariantCulture);

    private static IResult Handle(string call, HttpContext context, CameraState state)
    {
        var q = context.Request.Query;
        var export = state.Feature<State>();
        if (call == "getjobstatus")
        {
            lock (export)
            {
                return int.TryParse(q["jobid"], out int job) && export.Jobs.Contains(job)
                    ? Reply(new XElement("GetJobStatusSuccess", new XElement("JobStatus", new XAttribute("Status", "Done"), new XAttribute("Progress", 100))))
                    : Error(20, "Unknown job " + q["jobid"]);
            }
        }

        var storage = state.Feature<StorageCgi.State>();
        StorageCgi.Recording recording;
        lock (storage)
        {
            recording = storage.Recordings.FirstOrDefault(r => r.Id == q["recordingid"] && r.DiskId == q["diskid"]);
        }

        if (recording == null) return Error(110, "Recording not found");
        DateTime start = DateTime.Parse(q["starttime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        DateTime stop = q.ContainsKey("stoptime") ? DateTime.Parse(q["stoptime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) : recording.Stop ?? DateTime.UtcNow;
        if (start > stop) return Error(140, "Start after stop");
        start = start < recording.Start ? recording.Start : start;
        stop = recording.Stop is { } end && stop > end ? end : stop;

        switch (call)
        {
            case "exportrecording":
                return Results.Stream(body => StreamAsync(body, start, stop, context.RequestAborted), "video/x-matroska");
            case "properties":
                long size = (long)(stop - start).TotalSeconds * 250_000;
                return Reply(new XElement("PropertiesSuccess", new XElement("ExportProperties",
                    new XAttribute("RecordingId", recording.Id), new XAttribute("ExportFormat", q["exportformat"].ToString()),
                    new XAttribute("EstimatedFileSize", size), new XAttribute("Starttime", Time(start)), new XAttribute("Stoptime", Time(stop)))));
            case "exporttoexternal":
                lock (export)
                {
                    if (export.ExternalExportError != "ERROR_NONE")
                        return Reply(new XElement("ExportToExternalSuccess", new XElement("ExportToExternal", new XAttribute("ErrorCode", export.ExternalExportError))));
                    int job = export.NextJob++;
                    export.Jobs.Add(job);
                    return Reply(new XElement("ExportToExternalSuccess", new XElement("ExportToExternal", new XAttribute("ErrorCode", "ERROR_NONE"), new XAttribute("JobId", job))));
                }

            default:
                return Results.NotFound();
        }
    }

    /// <summary>The video from start to stop, streamed as ffmpeg encodes it; ffmpeg is stopped if the client leaves.</summary>
    private static async Task StreamAsync(Stream body, DateTime start, DateTime stop, CancellationToken ct)
    {
        string seconds = (stop - start).TotalSeconds.ToString(CultureInfo.InvariantCulture);
        using var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
            $"-hide_banner -loglevel error -f lavfi -i testsrc=size=640x480:rate=30:duration={seconds} -pix_fmt yuv420p -c:v libx264 -preset ultrafast " +
            $"-metadata creation_time={Time(start)} -f matroska pipe:1") { RedirectStandardOutput = true, UseShellExecute = false });
        try
        {
            await ffmpeg.StandardOutput.BaseStream.CopyToAsync(body, ct);
        }
        finally
        {
            if (!ffmpeg.HasExited) ffmpeg.Kill(true);
        }
    }
}
