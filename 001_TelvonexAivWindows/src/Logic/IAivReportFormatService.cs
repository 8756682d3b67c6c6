/*
 * Builds Test report objects. StressTestService reads each part's Test with GetTestsAsync,
 * treating null as a failure, and records the outcome through SetStressTestResult, keeping the
 * Test it returns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.Logic
{
    internal interface IAivReportFormatService
    {
        Test ConvertXmlRecordings(string report);

        Configuration CreateSystemConfig(AivConfig config);

        Test SetTestResult(Test test, string type, TestResult result, IReadOnlyList<Subject> snapshots = null);

        Test SetStressTestResult(Test test, string type, TestResult result);

        string SerializeToXml(object input);

        Task<Test> GetTestsAsync(IRecordingEngine recordingEngine);
    }
}
