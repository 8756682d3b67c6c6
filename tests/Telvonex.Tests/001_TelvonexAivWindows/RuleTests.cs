using Telvonex.Aiv.Windows;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.Logic;
using Telvonex.Core.Contracts;
using Utils = Telvonex.Aiv.Windows.PdfGenerator.PageObjects.Utils;
using Xunit;

namespace Telvonex.Tests.AivWindows;

/// <summary>
/// The rules the verification rests on, through the services as Main's container gives them.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so every test gets its own container.
    /// </summary>
    private readonly Telvonex.DependencyInjection.IContainer container = global::Telvonex.Aiv.Windows.Aiv.BuildContainer();

    [Fact]
    public void A_measurable_that_misses_its_criterion_is_marked_over_its_limit()
    {
        var evaluation = container.Resolve<ITestEvaluationService>();
        var frameLoss = new MeasurableProperty { Id = "frame_loss", Value = 25 };
        var test = new Test { Subjects = new[] { new Subject { Id = "S:1", Type = "Stream", Measurable = new[] { frameLoss } } } };
        // A LessThan criterion of 20 fails for a value of 25; the evaluation then marks the
        // measurable as over its limit and records 20 as that limit.
        var criteria = new List<AivTestCriterion> { new AivTestCriterion { Id = "frame_loss", Type = CriterionType.LessThan, Value = 20 } };

        Assert.False(evaluation.EvaluateTestResults(test, criteria));
        Assert.True(frameLoss.LimitExceeded);
        Assert.Equal(20, frameLoss.Limit);
        // IsCriterionLimitMet is true after a limit was exceeded, and false once the same test
        // passes.
        Assert.True(evaluation.IsCriterionLimitMet(test));

        // The same measurable is evaluated again, so the evaluation rereads its current value.
        frameLoss.Value = 5;
        Assert.True(evaluation.EvaluateTestResults(test, criteria));
        Assert.False(evaluation.IsCriterionLimitMet(test));
    }

    [Fact]
    public void A_stream_with_an_error_fails_the_evaluation_without_criteria()
    {
        var evaluation = container.Resolve<ITestEvaluationService>();
        var test = new Test { Subjects = new[] { new Subject { Id = "S:1", Type = "Stream", Error = new[] { new Error { ErrorCode = 211 } } } } };

        Assert.False(evaluation.EvaluateTestResults(test, new List<AivTestCriterion>()));
        Assert.True(evaluation.IsCriterionLimitMet(test));
    }

    [Theory]
    [InlineData(4, 20, 0)]
    [InlineData(2, 33, 25)]
    [InlineData(0, 100, 50)]
    public void Stress_capacity_is_bounded_by_the_parts_that_passed(int passedParts, float upper, float lower)
    {
        var evaluation = container.Resolve<ITestEvaluationService>();
        // The parts run up to and including the first failing one, with at most 4: 2 passed gives
        // Passed, Passed, NotPassed; 0 passed gives one NotPassed part.
        var parts = Enumerable.Range(0, 4).Select(i => new Test { Result = i < passedParts ? TestResult.Passed : TestResult.NotPassed }).Take(Math.Min(4, passedParts + 1)).ToList();

        var measured = evaluation.EvaluateStressTest(parts, 4);

        Assert.Equal(upper, measured.Single(m => m.Id == "capacity_utilization").Value);
        Assert.Equal(lower, measured.Single(m => m.Id == "capacity_utilization_lower").Value);
    }

    [Fact]
    public void A_device_without_an_ntp_server_gets_a_consideration()
    {
        var evaluation = container.Resolve<ITestEvaluationService>();
        // Every network setting but the NTP server is set, so exactly one consideration is
        // expected, with the id "serial:NtpServer".
        var device = new AivDeviceSettings { SerialNumber = "S", IpAddress = "127.0.0.1", Firmware = "1.0", DefaultRouter = "r", DnsServer = "d" };

        var consideration = Assert.Single(evaluation.GetConsideration(device));

        Assert.Equal("Consideration", consideration.Type);
        Assert.Equal("S:NtpServer", consideration.Id);
    }

    [Fact]
    public void Packed_samples_of_a_recording_report_are_expanded()
    {
        var format = container.Resolve<IAivReportFormatService>();
        var xml = "<Report xmlns=\"http://www.reports.example/dawn/monitorreport11\"><Test id=\"1\" type=\"Recording\">" +
                  "<Subject id=\"S:1\" type=\"Stream\"><Measurable id=\"receive_rate\" type=\"Sample\" value=\"2.5\"><List>1:2.5,2:3</List></Measurable></Subject>" +
                  "</Test></Report>";

        var measurable = format.ConvertXmlRecordings(xml).Subjects.Single().Measurable.Single();

        // Expanding clears List: "1:2.5,2:3" becomes the samples (1, 2.5) and (2, 3).
        Assert.Null(measurable.List);
        Assert.Equal(new[] { (1.0, 2.5f), (2.0, 3f) }, measurable.Sample.Select(s => (s.Time, s.Value)));
    }

    [Fact]
    public void The_report_scales_bit_rates_by_1000_and_sizes_by_1024()
    {
        // 1,000,000 bps is 1 Mbps, while 500 × 1024 × 1024 = 524,288,000 bytes is 500 MB.
        Assert.Equal("1 Mbps", Utils.BpsToString(1000000));
        Assert.Equal("500 MB", Utils.BytesToString(500 * 1024 * 1024));
    }

    [Fact]
    public void The_stream_url_tunnels_rtsp_in_http_with_the_profile_in_its_query()
    {
        var urls = container.Resolve<IAivUrlBuilder>();

        // "H.264" goes into the query as H264; the secure flag switches the scheme to axrtsphttps,
        // and port 0 is rejected with a ParameterException.
        Assert.Equal("axrtsphttp://10.0.0.5:80/telvonex-media/media.amp?fps=10&videocodec=H264&resolution=640x480&camera=2&compression=30",
            urls.CreateStreamingUrl("10.0.0.5", 80, false, 10, "H.264", "640x480", 2, 30));
        Assert.StartsWith("axrtsphttps://", urls.CreateStreamingUrl("10.0.0.5", 443, true, 10, "H.264", "640x480", 1, 30));
        Assert.Throws<ParameterException>(() => urls.CreateStreamingUrl("10.0.0.5", 0, false, 10, "H.264", "640x480", 1, 30));
    }
}
