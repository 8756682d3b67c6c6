/*
 * Builds the PDF page model for a test report out of the report's system configuration and its
 * test tree. Create first runs InitializeComponents, which caches the configuration list, the root
 * test and its "Normal" and "LowLight" child tests. Every Get method reads those cached fields, so
 * they must not run before it. Devices, storages and the system summary pair each configuration
 * with the matching subject from both tests, and a test that is absent simply yields null
 * subjects.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    using Telvonex.Aiv.Windows.Facades;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TestResultDocumentBuilder
    {
        private readonly Report report;
        private readonly ISystemInformation systemInfo;
        /// <summary>
        /// These are set only by InitializeComponents and stay null until Create has called it.
        /// </summary>
        private Configuration[] systemConfigs;
        private Test rootTest;
        private Test normalTest;
        private Test lowLightTest;

        public TestResultDocumentBuilder(Report report, ISystemInformation systemInfo)
        {
            this.report = report;
            this.systemInfo = systemInfo;
        }

        public Document Create()
        {
            InitializeComponents();

            var doc = new Document
            {
                Id = GetReportId(),
                Ralnono = GetRalnono(),
                Time = GetStartTime(),
                Result = GetResult(),
                Customer = GetCustomer(),
                Installation = GetInstallation(),
                Devices = GetDevices(),
                Storages = GetStorages(),
                Considerations = GetConsiderations(),
                ExcludedDevices = GetExcludedDevices()
            };

            // ExcludedDevices is null when no "ExcludedDevices" configuration exists, so the count
            // falls back to 0. The counts use Distinct, so they rely on the element types'
            // equality, not on list length.
            doc.ExcludedDevicesCount = doc.ExcludedDevices?.Distinct().Count() ?? 0;
            doc.TestedDevicesCount = doc.Devices.Distinct().Count();
            doc.ConsiderationsCount = doc.Considerations.Distinct().Count();

            return doc;
        }

        private string GetReportId()
        {
            return report.ReportId;
        }

        private DateTime GetStartTime()
        {
            // The report time is the start of the first top-level test, not of the normal or
            // low-light runs.
            return rootTest.StartTime;
        }

        private Result GetResult()
        {
            return new Result(report);
        }

        private Customer GetCustomer()
        {
            return new Customer(report.SystemConfiguration);
        }

        private Installation GetInstallation()
        {
            return new Installation(report.SystemConfiguration, systemInfo);
        }

        private Ralnono GetRalnono()
        {
            // The whole chain is null-conditional, so a missing test or subject list hands null to
            // Ralnono instead of throwing.
            var normalTestSystem = normalTest?.Subjects?.FirstOrDefault(s => s.Type == "System");
            var lowLightSystem = lowLightTest?.Subjects?.FirstOrDefault(s => s.Type == "System");
            return new Ralnono(normalTestSystem, lowLightSystem);
        }

        private void InitializeComponents()
        {
            systemConfigs = report.SystemConfiguration.Configuration1;
            // First throws when the report holds no tests, whereas a missing "Normal" or
            // "LowLight" child only leaves that field null.
            rootTest = report.Test.First();
            normalTest = rootTest.Tests.FirstOrDefault(t => t.Type == "Normal");
            lowLightTest = rootTest.Tests.FirstOrDefault(t => t.Type == "LowLight");
        }

        private List<Device> GetDevices()
        {
            // Each device expands to one Device per "Stream" configuration whose id prefix equals
            // the device id, so a device with no streams adds nothing. For example, device "1"
            // with streams "1:1" and "1:2" yields two entries sharing the same device subjects.
            return systemConfigs.Where(c => c.Type == "Device")
                                .SelectMany(deviceConfig =>
                                {
                                    // The device subjects are looked up once per device, under the
                                    // lowercase type "device", and reused for every stream.
                                    var normalDevice = GetSubject(normalTest, "device", deviceConfig.Id);
                                    var lowLightDevice = GetSubject(lowLightTest, "device", deviceConfig.Id);

                                    return GetConfigurations(systemConfigs, "Stream", deviceConfig.Id)
                                        .Select(cameraConfig => Device.CreateDevice(deviceConfig,
                                                                                    cameraConfig,
                                                                                    GetConfigurations(systemConfigs, "Consideration", deviceConfig.Id),
                                                                                    GetSubject(normalTest, "Stream", cameraConfig.Id),
                                                                                    GetSubject(lowLightTest, "Stream", cameraConfig.Id),
                                                                                    normalDevice,
                                                                                    lowLightDevice,
                                                                                    new Snapshot(normalDevice, GetCamId(cameraConfig.Id))));
                                })
                                .ToList();
        }

        private List<Storage> GetStorages()
        {
            // Each "Storage" configuration becomes one Storage, with null subjects for any test
            // that is absent.
            return systemConfigs.Where(c => c.Type == "Storage")
                                .Select(storage =>
                                {
                                    var normalStorage = GetSubject(normalTest, "Storage", storage.Id);
                                    var lowLightStorage = GetSubject(lowLightTest, "Storage", storage.Id);
                                    return new Storage(storage, normalStorage, lowLightStorage);
                                })
                                .ToList();
        }

        private List<Consideration> GetConsiderations()
        {
            return systemConfigs.Where(c => c.Type == "Consideration")
                                .Select(consideration =>
                                {
                                    // A missing "camera" or "consideration" info entry gives null
                                    // for that value rather than an error.
                                    var camera = consideration.Info.FirstOrDefault(i => i.Name == "camera")?.Value;
                                    var desc = consideration.Info.FirstOrDefault(i => i.Name == "consideration")?.Value;
                                    return new Consideration(camera, desc);
                                })
                                .ToList();
        }

        private List<ExcludedDevice> GetExcludedDevices()
        {
            // Only the first "ExcludedDevices" configuration is read, and each of its nested
            // configurations becomes one ExcludedDevice.
            var excludedDevices = systemConfigs.FirstOrDefault(c => c.Type == "ExcludedDevices");
            if (excludedDevices == null)
            {
                return null;
            }

            return excludedDevices.Configuration1.Select(excludedDevice => new ExcludedDevice(excludedDevice)).ToList();
        }

        private static int GetCamId(string idStream)
        {
            // The part after the first colon is parsed, so "1:3" gives 3 and "1:x" gives 0. An id
            // with no colon throws IndexOutOfRangeException.
            return int.TryParse(idStream.Split(':')[1], out var camId) ? camId : 0;
        }

        /// <summary>
        /// A null test gives a null subject. A test whose Subjects is null still throws, unlike the
        /// null-conditional chain in GetRalnono.
        /// </summary>
        private static Facades.Subject GetSubject(Test test, string type, string id) => test?.Subjects.FirstOrDefault(s => s.Type == type && s.Id == id);

        private static IReadOnlyList<Configuration> GetConfigurations(IReadOnlyList<Configuration> configurations, string type, string id)
        {
            // The id is matched against the part of the configuration id before the first colon,
            // so the id "1" picks "1" and "1:3" but not "10" or "2:1".
            return configurations.Where(c => c.Type == type && c.Id.Split(':')[0] == id).ToArray();
        }
    }
}
