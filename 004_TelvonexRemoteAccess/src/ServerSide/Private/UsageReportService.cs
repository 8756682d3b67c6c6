/*
 * Accepts read and write usage reports and discards them, keeping no state.
 */
namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal class UsageReportService : IUsageReportService
    {
        public void Read(string id, int bytes, ReportType reportType)
        {
        }

        public void Wrote(string id, int bytes, ReportType reportType)
        {
        }
    }
}
