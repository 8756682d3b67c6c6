/*
 * Tests the system report service resolved from a container that registers every type in the
 * report assembly. Each test writes a zip into its own temporary folder, then opens it to check
 * the entry names: the full report, the report limited to one plugin type, and a report cancelled
 * before it starts, which must leave no file. A last test checks the helper that refuses paths
 * escaping a base directory. Dispose deletes the container and the folder recursively, so each
 * report file goes with its test instance.
 */
using System.IO.Compression;
using Telvonex.Core;
using Telvonex.DependencyInjection;
using Telvonex.SystemReport;
using Telvonex.SystemReport.Private.ListProcesses;
using Telvonex.SystemReport.Utilities;
using Xunit;

namespace Telvonex.Tests.SystemReport
{
    public class SystemReportServiceTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private readonly IContainer container;

        public SystemReportServiceTests()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ISystemReportService>();
            container = builder.Build();
        }

        public void Dispose()
        {
            container.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task ReportHoldsEachPluginsFilesAndProgressEndsAtHundred()
        {
            var reportPath = Path.Combine(folder, "report.zip");
            var progress = new List<int>();
            // Progress values are handed to the list through Results, so the list is complete only
            // after WhenPostedAsync has run.
            var results = new Results<int>(progress.Add);

            await container.Resolve<ISystemReportService>().GenerateReportAsync(reportPath, "General", null, results, CancellationToken.None);
            await results.WhenPostedAsync();

            using var zip = ZipFile.OpenRead(reportPath);
            // Entry names are normalised to forward slashes so the checks hold whether the zip was
            // written with Windows or Unix separators.
            var entries = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
            Assert.Contains("General/AllProcesses.txt", entries);
            Assert.Contains("General/dxdiag_error.txt", entries);
            Assert.Equal(100, progress.Last());
        }

        [Fact]
        public async Task IncludeFilterChoosesThePlugins()
        {
            var reportPath = Path.Combine(folder, "filtered.zip");

            await container.Resolve<ISystemReportService>().GenerateReportAsync(reportPath, "General", new[] { typeof(ListProcessesPlugin) }, null, CancellationToken.None);

            using var zip = ZipFile.OpenRead(reportPath);
            // Directory entries have an empty Name, so the length filter leaves only files; the
            // include list holds only ListProcessesPlugin, so exactly its one file is expected.
            Assert.Equal(new[] { "AllProcesses.txt" }, zip.Entries.Select(e => e.Name).Where(n => n.Length > 0));
        }

        [Fact]
        public async Task CancellationStopsTheReport()
        {
            var reportPath = Path.Combine(folder, "cancelled.zip");

            // The token is already cancelled, so the call must throw before any zip is written.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
                container.Resolve<ISystemReportService>().GenerateReportAsync(reportPath, "General", null, null, new CancellationToken(true)));
            Assert.False(File.Exists(reportPath));
        }

        [Fact]
        public void PathsOutsideTheBaseDirectoryAreRefused()
        {
            var operations = container.Resolve<IFileSystemOperations>();

            operations.EnsurePathIsInsideBaseDirectory(Path.Combine(folder, "a", "b.txt"), folder);
            Assert.Throws<InvalidOperationException>(() => operations.EnsurePathIsInsideBaseDirectory(Path.Combine(folder, "..", "x.txt"), folder));
            // This path shares the folder's text prefix but names a sibling directory ("tmpx"), so
            // the check must compare whole path segments, not strings.
            Assert.Throws<InvalidOperationException>(() => operations.EnsurePathIsInsideBaseDirectory(folder + "x/y.txt", folder));
        }
    }
}
