namespace Telvonex.Aiv.Windows.PdfGenerator.Templates
{
    using System;
    using System.CodeDom.Compiler;
    using System.Net;
    using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;

    /// <summary>
    /// Class to produce the template output
    /// </summary>

    [GeneratedCode("Microsoft.VisualStudio.TextTemplating", "16.0.0.0")]
    public class ReportHtmlView : ReportHtmlViewBase
    {
        /// <summary>
        /// The default height of the SVG-generated graphs in pixels. Precisely
        /// determined for the current CSS & page layout. Don't change unless you
        /// want to change this layout as well.
        /// </summary>
        private const int GraphHeight = 257;


        /// <summary>
        /// The default width of the SVG-generated graphs in pixels. Precisely
        /// determined for the current CSS & page layout. Don't change unless you
        /// want to change this layout as well.
        /// </summary>
        private const int GraphWidth = 314;

        /// <summary>
        /// The Document page object having all required data.
        /// </summary>
        private readonly Document doc;

        /// <summary>
        /// The context of this document
        /// </summary>
        private readonly Context context;

        /// <summary>
        /// True if the value element is missing (i.e. required to be set, but isn't) the
        /// template will insert a reddish information text instead, helping to discover
        /// missing issues (default = false).
        /// </summary>
        private readonly bool debug;


        /// <summary>
        /// Create the template output
        /// </summary>
        public virtual string TransformText()
        {
            
            this.Write("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n    <meta charset=\"utf-8\" />\r\n    <title>AIV Report</" +
                    "title>\r\n    <link rel=\"stylesheet\" href=\"aiv_report.css\"/>\r\n\t<link rel=\"stylesheet\" href=" +
                    "\"texts.css\" />\r\n\t<link rel=\"stylesheet\" href=\"headers.css\" />\r\n\t<link rel=\"stylesheet\"" +
                    " href=\"subject_detail.css\" />\r\n</head>\r\n<body>\r\n\r\n");
            this.Write("\r\n");
            if (doc.Result.InspectionResult.Result == TestResultEnum.Passed)
            {
                this.Write("\r\n\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_trac" +
                        "k.svg\" class=\"top_track\" />\r\n\t\t<div>\r\n\t\t\t<span>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</span>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>");
                this.Write("\r\n\r\n");
                this.Write("<div id=\"system_info_box\" class=\"border\">\r\n\t<h3>TELVONEX Installation Verifier</h3>\r\n\t<div" +
                        " style=\"float: left;\">\r\n\t\t<div id=\"system_system_info_box\">\r\n\t\t\t<h4>System</h4>\r\n\t" +
                        "\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.SystemName);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                switch (doc.TestedDevicesCount) {
                    case 0: Write("No cameras/devices tested."); break;
                    case 1: Write("One camera/device tested."); break;
                    default:Write("{0} cameras/devices tested.", doc.TestedDevicesCount); break;
                }
                this.Write(" (");
                switch (doc.ExcludedDevicesCount) {
                    case 0: Write("No cameras/devices excluded."); break;
                    case 1: Write("One camera/device excluded."); break;
                    default:Write("{0} cameras/devices excluded.", doc.ExcludedDevicesCount); break;
                }
                this.Write(")");
                this.Write("\t\t\t\t</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.MainApplicationVersion);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.OperatingSystem);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.Cpu);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.Ram);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.Disks);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<div style=\"float: right;\">\r\n\t\t<div id=\"s" +
                        "ystem_execution_time_box\">\r\n\t\t\t<h4>Verification time</h4>\r\n\t\t\t<div>\r\n\t\t\t\tTim" +
                        "e: <span>");
                this.Write(this.ToStringHelper.ToStringWithCulture(doc.Time.ToLongTimeString()));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\tDate:\r\n\t\t\t\t<span>");
                this.Write(this.ToStringHelper.ToStringWithCulture(doc.Time.ToLongDateString()));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t\t<div id=\"system_customer_info_box\">\r\n\t\t\t<h4" +
                        ">Customer</h4>\r\n\t\t\t<div>");
                Optional(doc.Customer.Name);
                this.Write("</div>\r\n\t\t</div>\r\n\t</div>\r\n</div>\r\n<!-- system_info_box END-->\r\n");
                this.Write("\r\n\t\t<div id=\"result_box\">\r\n\t\t\t<div>\r\n\t\t\t\t<div id=\"result_check_box\" class=\"border\">\r\n" +
                        "\t\t\t\t\t<img src=\"images/ic_done_24px.svg\" class=\"big_icon centered\" />\r\n\t\t\t\t</div>\r\n" +
                        "\t\t\t\t<div id=\"result_text_box\" class=\"border\">\r\n\t\t\t\t\t<div class=\"vert_cent\">\r\n" +
                        "\t\t\t\t\t\t<h1>It's verified.</h1>\r\n\t\t\t\t\t\t<h2>Your system passed our tests.</h2>\r\n" +
                        "\t\t\t\t\t</div>\r\n\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\r\n" +
                        "\t\t<!-- test_summary_box START-->\r\n\t\t<div id=\"test_summary_box\" class=\"border\">\r\n\t" +
                        "\t\t<h3>We've checked the performance in these areas:</h3>\r\n\r\n\t\t\t<div style=\"position" +
                        ":relative;\">\r\n\t\t\t\t<div style=\"position:relative;display:inline-block;width:20mm;\">" +
                        "\r\n\t\t\t\t\t<img src=\"images/storage_icn.svg\" class=\"icon_8mm\" style=\"display: block;" +
                        " position: relative;  left: 50%;  -webkit-transform: translate(-50%);\" />\r\n\t\t\t\t\t<div" +
                        " style=\"text-align:center;\">Storage</div>\r\n\t\t\t\t</div>\r\n\t\t\t\t<div style=\"position:" +
                        "relative;display:inline-block;width:20mm\">\r\n\t\t\t\t\t<img src=\"images/device_icn.svg\"" +
                        " class=\"icon_8mm\" style=\"display: block; position: relative;  left: 50%;  -webkit-transfor" +
                        "m: translate(-50%);\" />\r\n\t\t\t\t\t<div style=\"text-align:center;\">Device</div>\r\n\t\t\t\t<" +
                        "/div>\r\n\t\t\t\t<div style=\"position:relative;display:inline-block;width:20mm\">\r\n\t\t\t\t\t<i" +
                        "mg src=\"images/network_icn.svg\" class=\"icon_8mm\" style=\"display: block; position: relativ" +
                        "e;  left: 50%;  -webkit-transform: translate(-50%);\" />\r\n\t\t\t\t\t<div style=\"text-align:cen" +
                        "ter;\">Network</div>\r\n\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t\t<h4>During normal conditions and " +
                        "low-light simulation</h4>\r\n\r\n\t\t\t<h4>Stress test</h4>\r\n\t\t\t<div>\r\n\t\t\t\t<div class=\"y" +
                        "ellow_boxed_text_medium\">\r\n\t\t\t\t\t<!-- We have to use '-' as dash instead of &ndash; sin" +
                        "ce WeasyPrint might otherwise break the row. -->\r\n\t\t\t\t\t");
                Mandatory(doc.Result.StressTestResult.LoadLow.Value);
                this.Write("-");
                Mandatory(doc.Result.StressTestResult.LoadHigh.Value);
                this.Write("%\r\n\t\t\t\t</div>At normal conditions, we expect your system to use this much of its " +
                        "maximum capacity.\r\n\t\t\t</div>\r\n\r\n\t\t</div>\r\n\t\t<!-- test_summary_box END-->\r\n\t\t<!-" +
                        "- Disclaimer-->\r\n\t\t");
                this.Write("<div id=\"disclaimer_box\">\r\n\t<p class=\"micro_text\">\r\n\t\tWe welcome your feedback, as" +
                        " well as any suggestions you may have. Please send an email to feedback@verifier.example.\r\n\t</" +
                        "p>\r\n\t<p class=\"micro_text\">\r\n\t\tIMPORTANT NOTICE: The report generated through the" +
                        " use of the TELVONEX Installation Verifier\r\n\t\tshall serve as an indication only with regard" +
                        " to the installation and performance of your\r\n\t\tsystem at the time on which the report " +
                        "was generated. Consequently, the actual performance\r\n\t\tof your system at any given tim" +
                        "e may deviate from the results set forth in this report and\r\n\t\tmay be affected negativel" +
                        "y if – for example – additional devices are added to the system or\r\n\t\tif you experience p" +
                        "roblems with your network.  TELVONEX AND/OR ITS REPRESENTATIVES WILL IN NO\r\n\t\tEVENT BE RESPON" +
                        "SIBLE FOR ANY DAMAGES OF ANY NATURE WHATSOEVER RESULTING FROM THE USE OF,\r\n\t\tOR RELIANCE UP" +
                        "ON, THE RESULTS PRODUCED BY TELVONEX INSTALLATION VERIFIER.\r\n\t</p>\r\n</div>\r\n");
                this.Write("\r\n\r\n\t\t\t<!-- integrator_id_box START-->\r\n\t\t\t<div id=\"integrator_id_box\">\r\n\t\t\t\t<div id" +
                        "=\"integrator_signature\">\r\n\t\t\t\t\t<div class=\"signature_line\"></div>\r\n\t\t\t\t\t<div cla" +
                        "ss=\"written_text\"></div>\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t</div>\r\n\t" +
                        "\t\t\t<div id=\"identity_detail_1_box\">\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t" +
                        "\t<div class=\"written_text\"></div>\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t\t<di" +
                        "v class=\"written_text\"></div>\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t\t<div cla" +
                        "ss=\"written_text\"></div>\r\n\t\t\t\t</div>\r\n\t\t\t\t<div id=\"identity_detail_2_box\">\r\n\t\t\t\t" +
                        "\t<div class=\"written_text\"></div>\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t\t<di" +
                        "v class=\"written_text\"></div>\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t\t<div cla" +
                        "ss=\"written_text\"></div>\r\n\t\t\t\t\t<div class=\"written_text\"></div>\r\n\t\t\t\t</div>\r\n\t\t" +
                        "\t</div>\r\n\r\n\t\t\t<!--*********************************************************-->\r\n\t\t\t" +
                        "<!--             TEST_RESULT_AND_SPECIFICATION              -->\r\n\t\t\t" +
                        "<!--*********************************************************-->\r\n\t\t\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_" +
                        "track.svg\" class=\"top_track\" />\r\n\t\t<div>\r\n\t\t\t<span>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</span>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>");
                this.Write("\r\n\r\n\t\t\t\t<div id=\"test_spec_header_box\" class=\"border\">\r\n\t\t\t\t\t<div class=\"vert_cent\"" +
                        ">\r\n\t\t\t\t\t\t<h1>Test results and specification</h1>\r\n\t\t\t\t\t</div>\r\n\t\t\t\t</div>\r\n\r" +
                        "\n\t\t\t\t<!--Stress test result and description-->\r\n\t\t\t\t<div style=\"position: relativ" +
                        "e\">\r\n\t\t\t\t\t<div id=\"load_test_result_and_description\" style=\"position: relative; heig" +
                        "ht: 59mm; margin-top: 5mm;\">\r\n\t\t\t\t\t\t<div id=\"load_test_result_box\" style=\"position: a" +
                        "bsolute; left: 0;\">\r\n\t\t\t\t\t\t\t<div style=\"position: absolute; top: 50%; left: 50%; -we" +
                        "bkit-transform: translate(-50%, -50%); font-size: xx-large; white-space: nowrap;\">\r\n\t\t\t\t\t" +
                        "\t\t\t");
                Mandatory(doc.Result.StressTestResult.LoadLow.Value);
                this.Write("-");
                Mandatory(doc.Result.StressTestResult.LoadHigh.Value);
                this.Write("%\r\n\t\t\t\t\t\t\t</div>\r\n\t\t\t\t\t\t</div>\r\n\t\t\t\t\t\t<div id=\"load_test_description_b" +
                        "ox\" class=\"border\" style=\"position: absolute; left: 60mm; padding-left: 10mm; padding-r" +
                        "ight: 13mm;\">\r\n\t\t\t\t\t\t\t<h2>Stress test</h2>\r\n\t\t\t\t\t\t\t<p style=\"font-size: 3.5mm\">" +
                        "\r\n\t\t\t\t\t\t\t\tDuring a normal day, we expect your\r\n\t\t\t\t\t\t\t\tsystem to use this much" +
                        " of its maximum capacity.\r\n\t\t\t\t\t\t\t</p>\r\n\t\t\t\t\t\t\t<p>\r\n\t\t\t\t\t\t\t\tThis is a" +
                        " stress test of the system's data volume. The test starts at the\r\n\t\t\t\t\t\t\t\tload of the" +
                        " normal conditions and steadily increases the load either until\r\n\t\t\t\t\t\t\t\tit reaches t" +
                        "he maximum (preconfigured load limit) or when the values\r\n\t\t\t\t\t\t\t\tindicate a system" +
                        " bottleneck.\r\n\t\t\t\t\t\t\t</p>\r\n\t\t\t\t\t\t</div>\r\n\t\t\t\t\t</div>\r\n\r\n\t\t\t\t\t<div id=\"n" +
                        "ormal_and_night_tests\" style=\"position: relative; width: 185mm; margin-top: 5mm; paddin" +
                        "g-left: 5mm; padding-right: 15mm;\" class=\"border\">\r\n\t\t\t\t\t\t<h2>Normal conditions and" +
                        " low-light simulation</h2>\r\n\t\t\t\t\t\t<h3>Test description</h3>\r\n\t\t\t\t\t\t<p>\r\n\t\t\t\t\t\t\tThe" +
                        " tests for normal conditions and low-light simulation stem from the present system\r\n\t" +
                        "\t\t\t\t\t\tand camera configurations.The normal conditions test requests a stream from each" +
                        "\r\n\t\t\t\t\t\t\tcamera and runs the collected streams for a couple of minutes while measuring" +
                        " the\r\n\t\t\t\t\t\t\tstreaming and storage performance. If that test is successful, the" +
                        " test runs again. But\r\n\t\t\t\t\t\t\tthis time all the cameras simulate low-light conditions" +
                        ". This means that the cameras\r\n\t\t\t\t\t\t\tcreate more noise and consume more bandwidth, s" +
                        "imulating a higher load from each\r\n\t\t\t\t\t\t\tcamera.\r\n\t\t\t\t\t\t</p>\r\n\t\t\t\t\t\t<h3>Device-sp" +
                        "ecific information</h3>\r\n\t\t\t\t\t\t<p>\r\n\t\t\t\t\t\t\tThe following pages contains specific" +
                        " information about TELVONEX Camera Station, cameras,\r\n\t\t\t\t\t\t\tand storage.\r\n\t\t\t\t\t\t</p>\r\n\t" +
                        "\t\t\t\t</div>\r\n\t\t\t\t</div>\r\n");
                this.Write("\r\n\r\n");
            }
            else
            {
                this.Write("\r\n\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_" +
                        "track.svg\" class=\"top_track\" />\r\n\t\t<div>\r\n\t\t\t<span>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</span>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>");
                this.Write("\r\n");
                this.Write("<div id=\"system_info_box\" class=\"border\">\r\n\t<h3>TELVONEX Installation Verifier</h3>\r\n\t<div" +
                        " style=\"float: left;\">\r\n\t\t<div id=\"system_system_info_box\">\r\n\t\t\t<h4>System</h4>\r\n\t" +
                        "\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.SystemName);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                switch (doc.TestedDevicesCount) {
                    case 0: Write("No cameras/devices tested."); break;
                    case 1: Write("One camera/device tested."); break;
                    default:Write("{0} cameras/devices tested.", doc.TestedDevicesCount); break;
                }
                this.Write(" (");
                switch (doc.ExcludedDevicesCount) {
                    case 0: Write("No cameras/devices excluded."); break;
                    case 1: Write("One camera/device excluded."); break;
                    default:Write("{0} cameras/devices excluded.", doc.ExcludedDevicesCount); break;
                }
                this.Write(")");
                this.Write("\t\t\t\t</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.MainApplicationVersion);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.OperatingSystem);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.Cpu);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.Ram);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span>");
                Mandatory(doc.Installation.Disks);
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<div style=\"float: right;\">\r\n\t\t<div id=\"s" +
                        "ystem_execution_time_box\">\r\n\t\t\t<h4>Verification time</h4>\r\n\t\t\t<div>\r\n\t\t\t\tTim" +
                        "e: <span>");
                this.Write(this.ToStringHelper.ToStringWithCulture(doc.Time.ToLongTimeString()));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\tDate:\r\n\t\t\t\t<span>");
                this.Write(this.ToStringHelper.ToStringWithCulture(doc.Time.ToLongDateString()));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t\t<div id=\"system_customer_info_box\">\r\n\t\t\t<h4" +
                        ">Customer</h4>\r\n\t\t\t<div>");
                Optional(doc.Customer.Name);
                this.Write("</div>\r\n\t\t</div>\r\n\t</div>\r\n</div>\r\n<!-- system_info_box END-->\r\n");
                this.Write("\r\n\r\n<div id=\"result_box\">\r\n    <div>\r\n        <div id=\"result_check_box\" class=\"border\">\r\n" +
                        "            <img src=\"images/exclamation_mark.svg\" class=\"centered\" />\r\n        </div>\r\n" +
                        "        <div id=\"result_text_box\" class=\"border\">\r\n            <div class=\"vert_cent\" style=\"width: 10cm;\">\r\n" +
                        "                <div class=\"headline\">Issues found.</div>\r\n" +
                        "                <div>There's room for improvement.</div>\r\n            </div>\r\n        </div>\r\n" +
                        "    </div>\r\n</div>\r\n\r\n<!-- test_summary_box START-->\r\n<div id=\"test_summary_box\" class=\"border\">\r\n" +
                        "\t<h2>This is what we found:</h2>\r\n\t<div id=\"failed_summary\">\r\n\t\t<div id=\"test_spec\">\r\n" +
                        "\t\t\t<h4>Test Results</h4>\r\n\t\t\t<div>\r\n\t\t\t\t<span class=\"left\">Normal Simulation Test</span>\r\n" +
                        "\t\t\t\t<span class=\"right\">");
                Mandatory(TestResultImg(doc.Result.NormalConditions));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span class=\"left\">Low Light Simulation Tes" +
                        "t</span>\r\n\t\t\t\t<span class=\"right\">");
                Mandatory(TestResultImg(doc.Result.LowLightSimulation));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t\t<div>\r\n\t\t\t\t<span class=\"left\">Stress Test</span>\r\n\t\t\t" +
                        "\t<span class=\"right\">");
                Mandatory(TestResultImg(doc.Result.StressTestResult));
                this.Write("</span>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\r\n\t\t<div id=\"error_list\">\r\n\t\t\t<h4>Error Message" +
                        "s</h4>\r\n\t\t\t");
                foreach (var issue in doc.Result.InspectionResult.Issues) {
                    this.Write("\t\t\t\t<div>");
                    this.Write(WebUtility.HtmlEncode(issue.GetInfo()));
                    this.Write("</div>\r\n\t\t\t");
                }
                this.Write("\t\t</div>\r\n\t</div>\r\n</div>\r\n<!-- test_summary_box END-->\r\n\r\n<!-- Disclaimer-->\r\n");
                this.Write("<div id=\"disclaimer_box\">\r\n\t<p class=\"micro_text\">\r\n\t\tWe welcome your feedback, as" +
                        " well as any suggestions you may have. Please send an email to feedback@verifier.example.\r\n\t</" +
                        "p>\r\n\t<p class=\"micro_text\">\r\n\t\tIMPORTANT NOTICE: The report generated through the" +
                        " use of the TELVONEX Installation Verifier\r\n\t\tshall serve as an indication only with regard" +
                        " to the installation and performance of your\r\n\t\tsystem at the time on which the report " +
                        "was generated. Consequently, the actual performance\r\n\t\tof your system at any given tim" +
                        "e may deviate from the results set forth in this report and\r\n\t\tmay be affected negativel" +
                        "y if – for example – additional devices are added to the system or\r\n\t\tif you experience p" +
                        "roblems with your network.  TELVONEX AND/OR ITS REPRESENTATIVES WILL IN NO\r\n\t\tEVENT BE RESPON" +
                        "SIBLE FOR ANY DAMAGES OF ANY NATURE WHATSOEVER RESULTING FROM THE USE OF,\r\n\t\tOR RELIANCE UP" +
                        "ON, THE RESULTS PRODUCED BY TELVONEX INSTALLATION VERIFIER.\r\n\t</p>\r\n</div>\r\n");
                this.Write("\r\n\r\n<!-- integrator_id_box START-->\r\n<div id=\"integrator_id_box\">\r\n\t<div id=\"integrato" +
                        "r_signature\">\r\n\t\t<div class=\"signature_line\"></div>\r\n\t\t<div class=\"written_text\"></d" +
                        "iv>\r\n\t\t<div class=\"written_text\"></div>\r\n\t</div>\r\n\t<div id=\"identity_detail_1_box\">" +
                        "\r\n\t\t<div class=\"written_text\"></div>\r\n\t\t<div class=\"written_text\"></div>\r\n\t\t<div " +
                        "class=\"written_text\"></div>\r\n\t\t<div class=\"written_text\"></div>\r\n\t\t<div class=\"wri" +
                        "tten_text\"></div>\r\n\t\t<div class=\"written_text\"></div>\r\n\t</div>\r\n\t<div id=\"identity" +
                        "_detail_2_box\">\r\n\t\t<div class=\"written_text\"></div>\r\n\t\t<div class=\"written_text\"></" +
                        "div>\r\n\t\t<div class=\"written_text\"></div>\r\n\t\t<div class=\"written_text\"></div>\r\n\t\t<div" +
                        " class=\"written_text\"></div>\r\n\t\t<div class=\"written_text\"></div>\r\n\t</div>\r\n</div>");
                this.Write("\r\n\r\n");
            }
            this.Write("\r\n");

            // Server page
            this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                    "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
            Mandatory(doc.Installation.SystemId);
            this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
            this.Write(doc.Time.ToLongTimeString());
            this.Write("</div>\r\n\t\t\t\t<div>Date: ");
            this.Write(FormatDate(doc.Time));
            this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
            this.Write("\r\n\r\n\t<!-- The page content frame -->\r\n\t<div class=\"subject_detail\">\r\n\r\n\t\t<!-- Header bar for device -->\r\n" +
                    "\t\t<div class=\"header_bar\">\r\n\t\t\t<div class=\"name_box\">RALNONO Server: ");
            Mandatory(doc.Installation.SystemName);
            this.Write("</div>\r\n\t\t</div>\r\n\r\n\t\t<!--\r\n\t\t\tDevice details content\r\n" +
                    "\t\t\tThe design is a 2xN set of boxes where the two upper boxes represents two columns of\r\n" +
                    "\t\t\ttextual data and the four+ lower boxes contains the graphs.\r\n\t\t\tWe force page splits at the box rows.\r\n" +
                    "\t\t\t-->\r\n\t\t<div class=\"detail_content\">\r\n\t\t\t <div id=\"dd1\" class=\"content_row first\">\r\n" +
                    "                <div id=\"dd11\" class=\"content_cell left small_text\">\r\n" +
                    "                    <div>Physical memory: <span class=\"report_input\">");
            Mandatory(FormatDataSize(doc.Ralnono.PhysicalMemory, 1));
            this.Write("</span></div>\r\n                    <div>Virtual memory: <span class=\"report_input\">");
            Mandatory(FormatDataSize(doc.Ralnono.VirtualMemory, 1));
            this.Write("</span></div>\r\n\r\n\t\t\t\t\t");
            if (doc.Ralnono.HasIssues()) {
                this.Write("\t\t\t\t\t\t<h4>Error messages</h4>\r\n\t\t\t\t\t\t");
                foreach (var issue in doc.Ralnono.AllIssues()) {
                    this.Write("\t\t\t\t\t\t\t<div>\r\n\t\t\t\t\t\t\t\t<span>");
                    Optional(issue.GetInfo());
                    this.Write("</span>\r\n\t\t\t\t\t\t\t</div>\r\n\t\t\t\t\t\t");
                }
                this.Write("\t\t\t\t\t");
            }
            this.Write("\t\t\t\t</div>\r\n\t\t  \t\t<div id=\"dd12\"class=\"content_cell right\">\r\n\t\t  \t\t</div>\r\n\t\t\t</div>\r\n" +
                    "\t\t\t<!-- Second row of info. Here the graphs start... -->\r\n\t\t\t<div id=\"dd2\" class=\"content_row\">\r\n" +
                    "\t\t\t\t<div id=\"dd21\"  class=\"content_cell left\">\r\n\t\t\t\t\t");
            GraphIt(doc.Ralnono, "processor_time", "Processor time", "Maximum", "generic", true, 0, 100);
            this.Write("\t\t\t\t</div>\r\n\t\t\t\t<div id=\"dd22\"  class=\"content_cell right\">\r\n\t\t\t\t\t");
            GraphIt(doc.Ralnono, "used_physical_memory", "Used memory", "Maximum", "generic", true, 0, 100);
            this.Write("\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n");
            this.Write("\r\n\r\n");

            // Tested devices list
            this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                    "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
            Mandatory(doc.Installation.SystemId);
            this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
            this.Write(doc.Time.ToLongTimeString());
            this.Write("</div>\r\n\t\t\t\t<div>Date: ");
            this.Write(FormatDate(doc.Time));
            this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
            this.Write("\r\n\r\n<div class=\"subject_list_header\">\r\n\t<div class=\"vert_hor_cent\">\r\n" +
                    "\t\t<div class=\"headline\">Tested cameras/devices</div>\r\n\t</div>\r\n</div>\r\n\r\n" +
                    "<table style=\"page-break-inside: auto\">\r\n\t<thead>\r\n\t\t<tr style=\"text-align: left; background-color: #E6E6E6\">\r\n" +
                    "\t\t\t<th style=\"width: 50mm;\">Name</th>\r\n\t\t\t<th>Normal conditions</th>\r\n\t\t\t<th>Low-light simulation</th>\r\n" +
                    "\t\t</tr>\r\n\t</thead>\r\n\r\n\t");
            foreach (var device in doc.Devices) {
                this.Write("\t\t<tr style=\"page-break-inside: avoid; page-break-after: auto\">\r\n\t\t\t<td>");
                this.Write(WebUtility.HtmlEncode(this.ToStringHelper.ToStringWithCulture(device.Name)));
                this.Write("</td>\r\n\t\t\t<td style=\"text-align: center\">");
                this.Write(GenerateResultHtml(device, "Normal"));
                this.Write("</td>\r\n\t\t\t<td style=\"text-align: center\">");
                this.Write(GenerateResultHtml(device, "LowLight"));
                this.Write("</td>\r\n\t\t</tr>\r\n\t");
            }
            this.Write("</table>\r\n");
            this.Write("\r\n\r\n");

            // Notes and considerations
            if (doc.ConsiderationsCount > 0) {
                this.Write("\r\n\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                        "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
                this.Write(doc.Time.ToLongTimeString());
                this.Write("</div>\r\n\t\t\t\t<div>Date: ");
                this.Write(FormatDate(doc.Time));
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
                this.Write("\r\n\r\n<div class=\"subject_list_header\">\r\n\t<div class=\"vert_hor_cent\">\r\n" +
                        "\t\t<div class=\"headline\">Notes and considerations</div>\r\n\t</div>\r\n</div>\r\n\r\n" +
                        "<table style=\"page-break-inside: auto\">\r\n\t<thead>\r\n\t<tr style=\"text-align: left; background-color: #E6E6E6\">\r\n" +
                        "\t\t<th style=\"width: 50mm;\">Name</th>\r\n\t\t<th>Notes and considerations</th>\r\n\r\n\t</tr>\r\n\t</thead>\r\n\r\n\t");
                foreach (var consideration in doc.Considerations) {
                    this.Write("\t<tr style=\"page-break-inside: avoid; page-break-after: auto\">\r\n\t\t<td>");
                    this.Write(WebUtility.HtmlEncode(this.ToStringHelper.ToStringWithCulture(consideration.DeviceName)));
                    this.Write("</td>\r\n\t\t<td>");
                    this.Write(WebUtility.HtmlEncode(this.ToStringHelper.ToStringWithCulture(consideration.ConsiderationText)));
                    this.Write("</td>\r\n\t</tr>\r\n\t");
                }
                this.Write("</table>\r\n");
                this.Write("\r\n\r\n");
            }
            this.Write("\r\n");

            // Excluded devices
            if (doc.ExcludedDevicesCount > 0) {
                this.Write("\r\n\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                        "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
                this.Write(doc.Time.ToLongTimeString());
                this.Write("</div>\r\n\t\t\t\t<div>Date: ");
                this.Write(FormatDate(doc.Time));
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
                this.Write("\r\n\r\n<div class=\"subject_list_header\">\r\n    <div class=\"vert_hor_cent\">\r\n" +
                        "        <div class=\"headline\">Excluded cameras/devices</div>\r\n    </div>\r\n</div>\r\n\r\n" +
                        "    <table style=\"page-break-inside: auto\">\r\n        <thead>\r\n" +
                        "            <tr style=\"text-align: left; background-color: #E6E6E6\">\r\n" +
                        "                <th style=\"width: 50mm;\">Name</th>\r\n                <th>Notes</th>\r\n\r\n" +
                        "            </tr>\r\n        </thead>\r\n\r\n        ");
                foreach (var excluded in doc.ExcludedDevices) {
                    this.Write("            <tr style=\"page-break-inside: avoid; page-break-after: auto\">\r\n                <td>");
                    this.Write(WebUtility.HtmlEncode(this.ToStringHelper.ToStringWithCulture(excluded.Name)));
                    this.Write("</td>\r\n                <td>");
                    this.Write(WebUtility.HtmlEncode(this.ToStringHelper.ToStringWithCulture(excluded.ExclusionInfo)));
                    this.Write("</td>\r\n            </tr>\r\n            ");
                }
                this.Write("    </table>\r\n");
                this.Write("\r\n\r\n");
            }
            this.Write("\r\n");

            // Device detail pages
            foreach (var device in doc.Devices) {
                this.Write("\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                        "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
                this.Write(doc.Time.ToLongTimeString());
                this.Write("</div>\r\n\t\t\t\t<div>Date: ");
                this.Write(FormatDate(doc.Time));
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
                this.Write("\r\n\r\n<!-- The page content frame -->\r\n<div class=\"subject_detail\">\r\n\r\n\t<!-- Header bar for device -->\r\n" +
                        "\t<div class=\"header_bar\">\r\n\t\t<div class=\"name_box\">");
                Mandatory(device.Name);
                this.Write("</div>\r\n\t\t<div class=\"outer_test_frame\">\r\n\r\n\t\t\t<div class=\"test_result_box vert_cent\">\r\n" +
                        "\t\t\t\t<div class=\"test_result_box_container\">\r\n\t\t\t\t\t<div class=\"test_name\">Normal</div>\r\n\t\t\t\t\t");
                this.Write(GenerateResultHtml(device, "Normal"));
                this.Write("\t\t\t\t</div>\r\n\t\t\t</div>\r\n\r\n\t\t\t<div class=\"test_result_box right_test_result vert_cent\">\r\n" +
                        "\t\t\t\t<div class=\"test_result_box_container\">\r\n\t\t\t\t\t<div class=\"test_name\">Low light</div>\r\n\t\t\t\t\t");
                this.Write(GenerateResultHtml(device, "LowLight"));
                this.Write("\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\r\n\t<!--\r\n\t\tDevice details content\r\n" +
                        "\t\tThe design is a 2xN set of boxes where the two upper boxes represents two columns of\r\n" +
                        "\t\ttextual data and the four+ lower boxes contains the graphs.\r\n\t\tWe force page splits at the box rows.\r\n" +
                        "\t\t-->\r\n\t<div class=\"detail_content\">\r\n\t\t<div id=\"dd1\" class=\"content_row first\">\r\n" +
                        "\t\t\t<div id=\"dd11\" class=\"content_cell left small_text\" style=\"width: 50%\">\r\n\t\t\t\t<div>\r\n" +
                        "\t\t\t\t\t<table class=\"measurement_result_table small_text\">\r\n\t\t\t\t\t\t<thead>\r\n\t\t\t\t\t\t\t<tr>\r\n" +
                        "\t\t\t\t\t\t\t\t<th class=\"measurement_name\">Measured Properties</th>\r\n\t\t\t\t\t\t\t\t<th>Normal</th>\r\n" +
                        "\t\t\t\t\t\t\t\t<th>Low light</th>\r\n\t\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t</thead>\r\n" +
                        "\t\t\t\t\t\t<!-- Received Ethernet frames -->\r\n\t\t\t\t\t\t<tr>\r\n" +
                        "\t\t\t\t\t\t\t<td>Received video frames (Count)</td>\r\n\t\t\t\t\t\t\t<td>");
                WriteMeasurement(device, "received_frames", "Normal");
                this.Write("</td>\r\n\t\t\t\t\t\t\t<td>");
                WriteMeasurement(device, "received_frames", "LowLight");
                this.Write("</td>\r\n\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t<!-- Missing video frames  -->\r\n\t\t\t\t\t\t<tr>\r\n" +
                        "\t\t\t\t\t\t\t<td>Missing video frames (Count)</td>\r\n\t\t\t\t\t\t\t<td>");
                WriteMeasurement(device, "missing_frames", "Normal");
                this.Write("</td>\r\n\t\t\t\t\t\t\t<td>");
                WriteMeasurement(device, "missing_frames", "LowLight");
                this.Write("</td>\r\n\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t</table>\r\n\t\t\t\t</div>\r\n" +
                        "\t\t\t\t<h4 style=\"margin-bottom: 0;\">Video profile</h4>\r\n\t\t\t\t<div>Resolution: ");
                Mandatory(device.UsedVideoProfile.Resolution);
                this.Write("</div>\r\n\t\t\t\t<div>Frames per second: ");
                Mandatory(device.UsedVideoProfile.FramesPerSecond);
                this.Write("</div>\r\n\t\t\t\t<div>Video codec: ");
                Mandatory(device.UsedVideoProfile.VideoCodec);
                this.Write("</div>\r\n\r\n\t\t\t\t");
                if (device.HasIssues()) {
                    this.Write("\t\t\t\t<h4>Error messages</h4>\r\n\t\t\t\t");
                    foreach (var issue in device.AllIssues()) {
                        this.Write("\t\t\t\t<div>\r\n\t\t\t\t\t<span>");
                        Optional(issue.GetInfo());
                        this.Write("</span>\r\n\t\t\t\t</div>\r\n\t\t\t\t");
                    }
                    this.Write("\t\t\t\t");
                }
                this.Write("\t\t\t</div>\r\n\t\t\t<div id=\"dd12\" class=\"content_cell right small_text\" style=\"width: 50%\">\r\n" +
                        "\t\t\t\t<h4 style=\"margin-bottom: 0;\">Device Configuration</h4>\r\n\t\t\t\t<div>Firmware: ");
                this.Write(WebUtility.HtmlEncode(device.Firmware.Value));
                this.Write("</div>\r\n\t\t\t\t<div>Model: ");
                Mandatory(device.Model);
                this.Write("</div>\r\n\t\t\t\t<div>Serial number: ");
                Mandatory(device.Serialnumber);
                this.Write("</div>\r\n\t\t\t\t<div>IP address: ");
                Mandatory(device.IpAddress);
                this.Write("</div>\r\n\t\t\t\t<div>Is Using Dhcp: ");
                Mandatory(device.IsUsingDhcp);
                this.Write("</div>\r\n\t\t\t\t<div>Subnet Mask: ");
                Mandatory(device.SubnetMask);
                this.Write("</div>\r\n\t\t\t\t<div>Default Router: ");
                this.Write(WebUtility.HtmlEncode(device.DefaultRouter.Value));
                this.Write("</div>\r\n\t\t\t\t<div>Primary DNS: ");
                this.Write(WebUtility.HtmlEncode(device.PrimaryDns.Value));
                this.Write("</div>\r\n\t\t\t\t<div>NTP Server: ");
                this.Write(WebUtility.HtmlEncode(device.NtpServer.Value));
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t\t<!-- Second row of info. Here the graphs start... -->\r\n" +
                        "\t\t<div id=\"dd2\" class=\"content_row\">\r\n\t\t\t<div id=\"dd21\" class=\"content_cell left\">\r\n\t\t\t\t");
                GraphIt(device, "frame_loss", "Lost video frames", "Average", "generic", true, 0, 100);
                this.Write("\t\t\t</div>\r\n\t\t\t<div id=\"dd22\" class=\"content_cell right\">\r\n\t\t\t\t");
                GraphIt(device, "storage_buffer_usage", "Storage buffer", "Maximum", "generic", true, 0, 100);
                this.Write("\t\t\t</div>\r\n\t\t</div>\r\n\t\t<div id=\"dd3\" class=\"content_row\">\r\n" +
                        "\t\t\t<div id=\"dd31\" class=\"content_cell left\">\r\n\t\t\t\t");
                GraphIt(device, "receive_rate", "Receive rate", "Average", "bps", true, 0, 0);
                this.Write("\t\t\t</div>\r\n\t\t\t<div id=\"dd32\" class=\"content_cell right\" style=\"width: 50%\">\r\n" +
                        "\t\t\t\t<div>\r\n\t\t\t\t\t<h6>Snapshot</h6>\r\n\t\t\t\t\t");
                if (device.NormalSnapshot.HasSnapshot) {
                    this.Write("\t\t\t\t\t<img class=\"snapshot_img\" src=\"");
                    this.Write(device.NormalSnapshot.Render);
                    this.Write("\"  />\r\n\t\t\t\t\t");
                } else {
                    this.Write("\t\t\t\t\t<div>No Image.</div>\r\n\t\t\t\t\t");
                }
                this.Write("\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n</div>");
                this.Write("\r\n");
            }
            this.Write("\r\n");

            // Tested storage list
            this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                    "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
            Mandatory(doc.Installation.SystemId);
            this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
            this.Write(doc.Time.ToLongTimeString());
            this.Write("</div>\r\n\t\t\t\t<div>Date: ");
            this.Write(FormatDate(doc.Time));
            this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
            this.Write("\r\n\r\n\r\n\t<div class=\"subject_list_header\">\r\n\t\t<div class=\"vert_hor_cent\">\r\n\t\t\t<div " +
                    "class=\"headline\">Tested storage devices</div>\r\n\t\t</div>\r\n\t</div>\r\n\r\n<table>\r\n\t<tabl" +
                    "e>\r\n\t\t<thead>\r\n\t\t\t<tr style=\"text-align: left; background-color: #E6E6E6\">\r\n\t\t\t\t<t" +
                    "h style=\"width: 50mm;\">Path</th>\r\n\t\t\t\t<th>Normal conditions</th>\r\n\t\t\t\t<th>Low-ligh" +
                    "t simulation</th>\r\n\t\t\t</tr>\r\n\t\t</thead>\r\n\t\t");
            foreach(var storage in doc.Storages) {
                this.Write("\t\t\t<tr>\r\n\t\t\t\t<td>");
                this.Write(WebUtility.HtmlEncode(this.ToStringHelper.ToStringWithCulture(storage.Id)));
                this.Write("</td>\r\n\t\t\t\t<td style=\"text-align: center\">");
                this.Write(this.ToStringHelper.ToStringWithCulture(GenerateResultHtml(storage,"Normal")));
                this.Write("</td>\r\n\t\t\t\t<td style=\"text-align: center\">");
                this.Write(this.ToStringHelper.ToStringWithCulture(GenerateResultHtml(storage,"LowLight")));
                this.Write("</td>\r\n\t\t\t</tr>\r\n\t\t");
            }
            this.Write("\t</table>\r\n");
            this.Write("\r\n\r\n");

            // Storage detail pages
            foreach(var st in doc.Storages) {
                this.Write("\t");
                this.Write("<div class=\"header_box small_text\">\r\n\t<div class=\"left_box\">\r\n\t\t<img src=\"images/top_track.svg\" class=\"top_track\" />\r\n" +
                        "\t\t<div>\r\n\t\t\t<div class=\"block1\">\r\n\t\t\t\t<div>TELVONEX Installation Verifier</div>\r\n\t\t\t\t<div>System ID: ");
                Mandatory(doc.Installation.SystemId);
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t\t<div class=\"block3\">\r\n\t\t\t\t<div>Time: ");
                this.Write(doc.Time.ToLongTimeString());
                this.Write("</div>\r\n\t\t\t\t<div>Date: ");
                this.Write(FormatDate(doc.Time));
                this.Write("</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\t<img src=\"images/telvonex_logo.svg\" />\r\n</div>\r\n");
                this.Write("\r\n\r\n\t<!-- The page content frame -->\r\n<div class=\"subject_detail\">\r\n\r\n\t<!-- Header bar for" +
                        " device -->\r\n\t<div class=\"header_bar\">\r\n\t\t<div class=\"name_box\">");
                Mandatory(st.Id);
                this.Write("</div>\r\n\t\t<div class=\"outer_test_frame\">\r\n\r\n\t\t\t<div class=\"test_result_box vert_cent" +
                        "\">\r\n\t\t\t\t<div class=\"test_result_box_container\">\r\n\t\t\t\t\t<div class=\"test_name\">Norma" +
                        "l</div>\r\n\t\t\t\t\t");
                this.Write(this.ToStringHelper.ToStringWithCulture(GenerateResultHtml(st, "Normal")));
                this.Write("\t\t\t\t</div>\r\n\t\t\t</div>\r\n\r\n\t\t\t<div class=\"test_result_box right_test_result vert" +
                        "_cent\">\r\n\t\t\t\t<div class=\"test_result_box_container\">\r\n\t\t\t\t\t<div class=\"test_name\">Lo" +
                        "w light</div>\r\n\t\t\t\t\t");
                this.Write(this.ToStringHelper.ToStringWithCulture(GenerateResultHtml(st, "LowLight")));
                this.Write("\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n\r\n\t<!--\r\n\t\t\tDevice details conte" +
                        "nt\r\n\t\t\tThe design is a 2xN set of boxes where the two upper boxes represents two columns" +
                        " of\r\n\t\t\ttextual data and the four+ lower boxes contains the graphs.\r\n\t\t\tWe force page sp" +
                        "lits at the box rows.\r\n\t\t\t-->\r\n\t<div class=\"detail_content\">\r\n\t\t<div id=\"dd1\" class" +
                        "=\"content_row first\">\r\n\t\t\t<div id=\"dd11\" class=\"content_cell left small_text\">\r\n\t\t\t\t<d" +
                        "iv>Total capacity: ");
                Mandatory(FormatDataSize(st.DiskSize, 2));
                this.Write("</div>\r\n\t\t\t\t<div>Other data: ");
                Mandatory(FormatDataSize(st.OtherUse, 2));
                this.Write("</div>\r\n\t\t\t\t<div>Maximum usage: ");
                Mandatory(st.MaxUsage);
                this.Write("%</div>\r\n\r\n\t\t\t\t");
                if (st.HasIssues()) {
                    this.Write("\t\t\t\t\t\t<h4>Error messages</h4>\r\n\t\t\t\t");
                    foreach (var iss in st.AllIssues()) {
                        this.Write("\t\t\t\t\t\t\t<div>\r\n\t\t\t\t\t\t\t\t<span>");
                        Optional(iss.GetInfo());
                        this.Write("</span>\r\n\t\t\t\t\t\t\t</div>\r\n\t\t\t\t");
                    }
                    this.Write("\t\t\t\t\t");
                }
                this.Write("\t\t\t</div>\r\n\t\t\t<div id=\"dd12\" class=\"content_cell right\">\r\n\t\t\t\t<!-- Empty -->\r\n\t\t" +
                        "\t</div>\r\n\t\t</div>\r\n\t\t<!-- Second row of info. Here the graphs start... -->\r\n\t\t<div id=\"" +
                        "dd2\" class=\"content_row\">\r\n\t\t\t<div id=\"dd21\" class=\"content_cell left\">\r\n\t\t\t\t");
                GraphIt(st, "write_rate", "Disk write rate", "average", "bps", true, 0, 0);
                this.Write("\t\t\t</div>\r\n\t\t\t<div id=\"dd22\" class=\"content_cell right\">\r\n\t\t\t\t");
                GraphIt(st, "write_queue_length", "Used write buffers (count)", "average", "generic", true, 0, 10);
                this.Write("\t\t\t</div>\r\n\t\t</div>\r\n\t\t<div id=\"dd3\" class=\"content_row\">\r\n\t\t\t<div id=\"dd31\" class=\"con" +
                        "tent_cell left\">\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</div>\r\n</div>\r\n");
                this.Write("\r\n");
            }
            this.Write("\r\n</body>\r\n</html>\r\n");
            return this.GenerationEnvironment.ToString();
        }

        /// <summary>
        /// Create the template output
        /// </summary>
        public ReportHtmlView(Document doc, Context context, bool debug = false)
        {
            this.doc = doc;
            this.context = context;
            this.debug = debug;

            // Force a consistent local regardless what the machine locales are:
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
        }

        /// <summary>
        /// Produce a graph image for a measurement of the subject and write an image
        /// tag referring to it.
        /// </summary>
        public void GraphIt(Subject subject, string measurement, string title, string valueType = "Average", string graphType = "generic", bool yRangeRequest = false, float yMinRequest = 0, float yMaxRequest = 0)
        {
            try
            {
                var measp = subject?.MeasuredProps?.Get(measurement);
                Graph graph = null; 
                if ("generic".Equals(graphType, StringComparison.InvariantCulture))
                {
                    graph = new SvgGraph(context, GraphWidth, GraphHeight, measp?.Get("Normal"), measp?.Get("LowLight"), "Normal", "Low Light",
                        measurement, title, subject?.GetType(), valueType);
                }
                else if ("bps".Equals(graphType, StringComparison.InvariantCulture))
                {
                    graph = new BpsSvgGraph(context, GraphWidth, GraphHeight, measp?.Get("Normal"), measp?.Get("LowLight"), "Normal", "Low Light",
                        measurement, title, subject?.GetType(), valueType);
                }
                else
                {
                    throw new ArgumentException($"Unknown graph type [{graphType}]");
                }

                graph.RequestYRange = yRangeRequest;
                graph.YmaxRequested = yMaxRequest;
                graph.YminRequested = yMinRequest;
                this.Write($"<img src=\"file:///{graph.ImagePath}\" ");
                this.Write($"type=\"{graph.MimeType}\" />");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn(e.Message);
            }
        }

        /// <summary>
        /// Method for generating a customized time output
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string FormatDate(DateTime time)
        {
            // Type- and location independent by design:
            var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            return time.ToString("MMMM dd, yyyy", culture);
        }

        /// <summary>
        /// Format a string val which represent a data size. by default, 2 means that
        /// the value is a string of megabytes, and 1 is a string of kilobytes, and so
        /// it's assumed that we have reached giga/petabytes when powerOfVal = 3, tera/
        /// exabytes power = 4 and so on.
        /// </summary>
        /// <param name="val">The value in megabytes which we like to format to human readable.</param>
        /// <param name="powerOfVal">Power that the value is presented as, normally always 2.</param>
        /// <returns></returns>
        public string FormatDataSize(string val, int powerOfVal = 2)
        {
            if (long.TryParse(val, out long l))
            {
                return Utils.BytesToString((long) (l * Math.Pow(1024, powerOfVal)));
            }
            else
            {
                return val + " MB";
            }
        }

        /// <summary>
        /// Method for returning the graphical representation which indicates the result of the test
        /// </summary>
        /// <param name="result"></param>
        /// <returns>User-friendly representation of the test result</returns>
        public string TestResultImg(TestResult result)
        {
            switch (result?.Result)
            {
                case TestResultEnum.Canceled: return "CANCELED";
                case TestResultEnum.NotPassed: return "NOT PASSED";
                case TestResultEnum.Passed: return "PASSED";
                case TestResultEnum.Unknown: return "UNKNOWN";
            }
            return "UNKNOWN";
        }

        /// <summary>
        /// Use this method instead of Write() for manditolan element, that is, when the
        /// element value is requried to be set before the document is ready to produce.
        /// </summary>
        /// <param name="val">The mandatory value to be written.</param>
        /// <param name="description">Optional but useful description of the element.</param>
        public void Mandatory(object val, string description = "")
        {
            string render;

            if (debug && val == null)
            {
                render = $"<div style=\"display:inline;color:red;\">Missing Mandatory{description}</div>";
            }
            else
            {
                render = WebUtility.HtmlEncode(val?.ToString());

                if (debug && string.IsNullOrWhiteSpace(render))
                {
                    render = $"<div style=\"display:inline;color:red;\">Missing Mandatory{description}</div>";
                }
            }

            if (!string.IsNullOrWhiteSpace(render))
            {
                Write(render);
            }
            else
            {
                Telvonex.Core.Logging.Log.Warn("render is null or empty");
            }
        }

        /// <summary>
        /// Use this method instead of Write() for optional value elements, that is,
        /// element that are not mandatory to be set before the document is ready
        /// to produce.
        /// </summary>
        /// <param name="val">The optional value to be writting.</param>
        /// <param name="description">Optional but useful description of the element.</param>
        public void Optional(string val, string description = "")
        {
            string render;

            if (debug && val == null)
            {
                render = $"<div style=\"display:inline;font-style:italic;"
                         + $" color:lightblue;\">Missing Optional{description}</div>";
            }
            else
            {
                render = WebUtility.HtmlEncode(val);

                if (debug && string.IsNullOrWhiteSpace(val))
                {
                    render = $"<div style=\"display:inline;font-style:italic;"
                             + $"color:lightblue;\">Missing Optional{description}</div>";
                }
            }

            if (!string.IsNullOrWhiteSpace(render))
            {
                Write(render);
            }
            else
            {
                Telvonex.Core.Logging.Log.Warn("render is null or empty");
            }
        }

        /// <summary>
        /// produces an 'error' icon if the test did not pass
        /// or an 'ok' icon if the test passed.
        /// </summary>
        /// <param name="subject">device or storage object </param>
        /// <param name="condition">test condition (e.g. 'LowLight' or 'Normal'</param>
        public string GenerateResultHtml(Subject subject, string condition)
        {
            if (subject == null)
            {
                return $"<img src=\"images/ic_error_outline_24px.svg\" />";
            }

            // Let's check if the test was executed under current condition
            var notGotHealthcheckDone = subject.ConditionWasTested(condition) == false;

            if (notGotHealthcheckDone)
            {
                return $"<div class=\"test_name\" style=\"padding-bottom:1px; padding-left:0px; font-size:14px; \">" +
                       $"<i>N/A</i></div>";
            }

            // Check if the device has been tested and failed the test
            if (!subject.TestPassed(condition))
            {
                return $"<img src=\"images/ic_error_outline_24px.svg\" />";
            }

            return $"<img src=\"images/ic_done_24px.svg\" />";
        }

        /// <summary>
        /// Write the value of a measurement for the given condition in human readable form.
        /// If the value exceeds its limit, an error icon and the limit are written as well.
        /// "N/A" is written when the condition was not tested.
        /// </summary>
        /// <param name="subject">The subject, e.g. a device or a storage.</param>
        /// <param name="measurement">Name of the measured element in 'subject'.</param>
        /// <param name="condition">'Normal' or 'LowLight'</param>
        /// <param name="suffixes">The strings used on top of the base (normally 1024 or 1000, use
        /// '[]' (empty) to not add any suffix for this measurement.</param>
        /// <param name="expBase">The base used for the suffixes.</param>
        public void WriteMeasurement(Subject subject, string measurement, string condition, string[] suffixes = null, int expBase = 1000)
        {
            Telvonex.Core.Logging.Log.Debug("WriteMeasurement 1");
            if ((subject == null) || (subject.ConditionWasTested(condition) == false))
            {
                Write("<div>N/A</div>");
                return;
            }

            // Collect the measurement:
            var value = subject.MeasuredProps?.Get(measurement, condition);
            if ((value == null) || (value.Value == null))
            {
                return;
            }
            
            // Produce human readable value:
            var decVal = Utils.LongToSufStr((long) value.Value, suffixes, expBase);

            if (value.LimitExceeded)
            {
                var limitStr = Utils.LongToSufStr((long) value.Limit, suffixes, expBase);
                var html =
                    $"<img src=\"images/ic_error_outline_24px.svg\" style=\"height: 11px;\"/>" +
                    $"<span>{decVal} (limit: {limitStr})</span>";
                Write(html);
            }
            else
            {
                Write(decVal);
            }
        }
    }
}
