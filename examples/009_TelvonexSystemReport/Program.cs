// Example of 009_TelvonexSystemReport: makes a report from the plugins and lists its entries.
using System.IO.Compression;
using Telvonex.Core;
using Telvonex.DependencyInjection;
using Telvonex.SystemReport;

// Builds a container over the system report assembly and writes a report zip to the first argument
// or the temp folder, printing each progress percentage. It then opens the archive and lists every
// entry with its uncompressed size.
var reportPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "system-report.zip");
var builder = new ContainerBuilder();
builder.RegisterAllTypesInAssemblyOf<ISystemReportService>();
using var container = builder.Build();

await container.Resolve<ISystemReportService>().GenerateReportAsync(reportPath, "General", null, new Results<int>(p => Console.WriteLine($"{p}%")), CancellationToken.None);

using var zip = ZipFile.OpenRead(reportPath);
foreach (var entry in zip.Entries)
    Console.WriteLine($"{entry.FullName} ({entry.Length} bytes)");
