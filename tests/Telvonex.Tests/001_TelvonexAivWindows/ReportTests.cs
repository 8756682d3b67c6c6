/*
 * Checks that the PDF generator from the program's container renders a report built from two
 * parts: the sample request's system configuration and one recorded test marked Normal and Passed.
 * The output must begin with the PDF signature. The generator must also leave its temporary asset
 * directory empty, which the final delete relies on, since that call only removes an empty
 * directory.
 */
using System.Xml.Serialization;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Aiv.Windows.PdfGenerator;
using ISystemInformation = Telvonex.Aiv.Windows.PdfGenerator.PageObjects.ISystemInformation;
using Xunit;

namespace Telvonex.Tests.AivWindows;

/// <summary>
/// The PDF report, which the program's host asks for: made from the sample request's
/// configuration and a recorded normal test, through the generator the container gives.
/// </summary>
public class ReportTests
{
    [Fact]
    public async Task The_pdf_generator_makes_a_pdf_of_the_report()
    {
        using var container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();
        var format = container.Resolve<IAivReportFormatService>();
        // A minimal recording report: one passed Recording test with a Stream subject, holding
        // received_frames and receive_rate samples, and a Storage subject, holding write_rate.
        // Each sample has a summary value and a list of colon-separated pairs.
        var normal = format.ConvertXmlRecordings(
            "<Report xmlns=\"http://www.reports.example/dawn/monitorreport11\"><Test id=\"1\" type=\"Recording\" result=\"Passed\">" +
            "<Subject id=\"STANDIN0001:1\" type=\"Stream\"><Measurable id=\"received_frames\" type=\"Sample\" value=\"50\"><List>1:10,2:20,3:30</List></Measurable>" +
            "<Measurable id=\"receive_rate\" type=\"Sample\" value=\"80000\"><List>1:80000,2:81000,3:79000</List></Measurable></Subject>" +
            "<Subject id=\"storage1\" type=\"Storage\"><Measurable id=\"write_rate\" type=\"Sample\" value=\"80000\"><List>1:80000,2:81000</List></Measurable></Subject>" +
            "</Test></Report>");
        var report = new Report
        {
            SystemConfiguration = format.CreateSystemConfig(LoadSampleRequest()),
            Test = new[] { new Test { Type = "Collection", Tests = new[] { format.SetTestResult(normal, "Normal", TestResult.Passed) } } },
        };
        var assets = Directory.CreateTempSubdirectory("aiv_pdf_").FullName;

        using var pdf = await container.Resolve<IAivPdfGenerator>().GenerateReportAsync(report, new ReportResourceManager(assets), container.Resolve<ISystemInformation>());

        // GetString with a count of four throws if the output is shorter than four bytes, so a
        // truncated PDF also fails here.
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf.ToArray(), 0, 4));
        Assert.Empty(Directory.GetFileSystemEntries(assets));
        Directory.Delete(assets);
    }

    internal static AivConfig LoadSampleRequest()
    {
        // The sample is read from samples/request.xml under the test run's base directory, so it
        // must be copied there. A missing file throws before any deserialization.
        using var request = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "samples", "request.xml"));
        return (AivConfig)new XmlSerializer(typeof(AivConfig)).Deserialize(request)!;
    }
}
