/*
 * Abstracts exporting one event log channel to a file, returning success.
 */
namespace Telvonex.SystemReport.Private.EventLogs
{
    internal interface IWevtutil
    {
        bool TryExportEventLog(string channelName, string outputPath);
    }
}
