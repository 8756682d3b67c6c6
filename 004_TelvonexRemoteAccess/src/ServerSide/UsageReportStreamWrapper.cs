/*
 * Wraps another stream wrapper so that each read and write is reported to a usage report service
 * under the id and report type fixed at construction. SSL setup, Close and Dispose pass straight
 * to the inner stream with no reporting. Each report is made only after the inner operation
 * completes, so an operation that throws is never counted.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.ServerSide
{
    internal class UsageReportStreamWrapper : IStreamWrapper
    {
        private readonly IUsageReportService usageReportService;
        private readonly string id;
        private readonly IStreamWrapper innerStream;
        private readonly ReportType reportType;

        public UsageReportStreamWrapper(IUsageReportService usageReportService, string id, IStreamWrapper innerStream, ReportType reportType)
        {
            this.usageReportService = usageReportService;
            this.id = id;
            this.innerStream = innerStream;
            this.reportType = reportType;
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int length, CancellationToken ct)
        {
            // Reports the count the inner read actually returned, which may be smaller than the
            // requested length.
            var result = await innerStream.ReadAsync(buffer, offset, length, ct);
            usageReportService.Read(id, result, reportType);
            return result;
        }

        public async Task<byte[]> ReadBytesAsync(int messageLength, CancellationToken ct)
        {
            var bytes = await innerStream.ReadBytesAsync(messageLength, ct);
            // A null result is reported as 0 bytes but is still returned to the caller as null.
            var count = bytes?.Length ?? 0;
            usageReportService.Read(id, count, reportType);
            return bytes;
        }

        public async Task WriteAsync(byte[] buffer, int offset, int length, CancellationToken ct)
        {
            await innerStream.WriteAsync(buffer, offset, length, ct);
            // Unlike reads, the requested length is reported, because the inner write returns no
            // count.
            usageReportService.Wrote(id, length, reportType);
        }

        public void Close()
        {
            innerStream.Close();
        }

        public Task<bool> EnableClientSslAsync(X509Certificate2 applicationCertificate, DeviceCertificate deviceCertificate, CancellationToken ct)
        {
            return innerStream.EnableClientSslAsync(applicationCertificate, deviceCertificate, ct);
        }

        public Task<bool> EnableServerSslAsync(X509Certificate2 applicationCertificate, string clientFingerprint, CancellationToken ct)
        {
            return innerStream.EnableServerSslAsync(applicationCertificate, clientFingerprint, ct);
        }

        public void Dispose()
        {
            innerStream.Dispose();
        }
    }
}
