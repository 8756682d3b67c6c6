/*
 * Builds and reads the XML report that a recording run produces. Incoming report text is
 * deserialized into a Report, its compact sample strings are expanded into Sample objects, and its
 * single Test is returned; GetTestsAsync drives this by first stopping a running recording engine.
 * CreateSystemConfig turns an AivConfig into one flat Configuration tree of system, device,
 * excluded-device, stream, storage and consideration entries, each carrying name/value
 * InformativeProperty pairs keyed by the string constants below. SetTestResult and
 * SetStressTestResult stamp a type and result onto a Test, and SerializeToXml writes any of these
 * objects back out with the tns and xsi prefixes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    /// <summary>
    /// Holds no state of its own beyond the injected evaluation service, so one instance can build
    /// any number of reports; every Configuration and Test it returns is either newly built or the
    /// caller's object changed in place.
    /// </summary>
    internal class AivReportFormatService : IAivReportFormatService
    {
        /// <summary>
        /// Type and Id given to the outer Configuration that wraps every entry from
        /// CreateSystemConfig.
        /// </summary>
        private const string SystemConfigurationType = "SystemConfiguration";
        private const string SystemConfigurationId = "System Configuration";
        /// <summary>
        /// Each Configuration constant is either a Type set on a Configuration or a Name set on an
        /// InformativeProperty; several names such as "name" are shared across types, so a reader
        /// must pair the Name with the Type of the entry that owns it.
        /// </summary>
        private const string ConfigurationTypeStorage = "Storage";
        private const string ConfigurationNamePath = "path";
        private const string ConfigurationNameDiskSize = "diskSize";
        private const string ConfigurationNameMaxUsage = "maxUsage";
        private const string ConfigurationNameOtherUsage = "otherUsage";
        private const string ConfigurationTypeSystem = "System";
        private const string ConfigurationNameName = "name";
        private const string ConfigurationNameSystemId = "systemId";
        private const string ConfigurationNameMainApplicationVersion = "mainApplicationVersion";
        private const string ConfigurationNameCustomer = "customer";
        private const string ConfigurationExclusionInfo = "exclusionInfo";
        private const string ConfigurationExclusionName = "name";
        private const string ConfigurationTypeDevice = "Device";
        private const string ConfigurationExcludedTypeDevice = "ExcludedDevices";
        private const string ConfigurationNameIpAddress = "ipAddress";
        private const string ConfigurationNameSerialNumber = "serialNumber";
        private const string ConfigurationNameFirmware = "firmware";
        private const string ConfigurationNameModel = "model";
        private const string ConfigurationNameNbrOfStreams = "nbrOfStreams";
        private const string ConfigurationNamePort = "port";
        private const string ConfigurationNameSubnetMask = "subnetMask";
        private const string ConfigurationNameDnsServer = "dnsServer";
        private const string ConfigurationNameDhcpServer = "dhcpServer";
        private const string ConfigurationNameDefaultRouter = "defaultRouter";
        private const string ConfigurationNameNtpServer = "ntpServer";
        private const string ConfigurationTypeStream = "Stream";
        private const string ConfigurationStreamNameName = "name";
        private const string ConfigurationNameFps = "fps";
        private const string ConfigurationNameVideoCodec = "videoCodec";
        private const string ConfigurationNameResolution = "resolution";
        private const string ConfigurationNameCompression = "compression";
        private const string ConfigurationNameStreamId = "streamId";
        /// <summary>
        /// Prefixes that SerializeToXml declares for the report namespace and the XML Schema
        /// instance namespace.
        /// </summary>
        private const string NameSpaceTns = "tns";
        private const string NameSpaceXsi = "xsi";
        private const string ElementNameReport = "Report";
        /// <summary>
        /// The report namespace serves both directions: ConvertXmlRecordings expects the Report
        /// root element in it and SerializeToXml binds it to the tns prefix, so changing it affects
        /// reading and writing together.
        /// </summary>
        private const string NamespaceTnsUrl = "http://www.reports.example/dawn/monitorreport11";
        private const string NamespaceXsiUrl = "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// Stream index used when a camera's VideoSourcesPort is not a number; it equals the index
        /// that a port of "0" produces.
        /// </summary>
        private const int DefaultCameraIndex = 1;

        /// <summary>
        /// Used only by CreateSystemConfig, which appends the considerations it returns for each
        /// device to the end of the configuration list.
        /// </summary>
        private readonly ITestEvaluationService testEvaluationService;

        public AivReportFormatService(ITestEvaluationService testEvaluationService)
        {
            this.testEvaluationService = testEvaluationService;
        }

        public Test ConvertXmlRecordings(string report)
        {
            // A missing report gives a null Test rather than an exception, and GetTestsAsync
            // passes that null straight through.
            if (report == null)
            {
                return null;
            }

            // The root override tells the serializer to expect a root element named Report in the
            // report namespace.
            var root = new XmlRootAttribute
                           {
                               Namespace = NamespaceTnsUrl,
                               ElementName = ElementNameReport
                           };

            var reportSerializer = new XmlSerializer(typeof(Report), root);
            var stringReader = new StringReader(report);
            var resultReport = (Report)reportSerializer.Deserialize(stringReader);

            // Every measurable property that arrived as List strings is rewritten into typed
            // samples before the Test is handed out, so callers only need to read Sample.
            foreach (var test in resultReport.Test)
            {
                foreach (var subject in test.Subjects)
                {
                    if (subject.Measurable != null)
                    {
                        foreach (var property in subject.Measurable)
                        {
                            if (property.List != null)
                            {
                                property.Sample = ParseSampleList(property.List).ToArray();
                                // Clearing List after filling Sample means the property carries
                                // its data only as samples from here on.
                                property.List = null;
                            }
                        }
                    }
                }
            }

            // Single throws unless the report holds exactly one Test, so a report with zero or
            // several tests fails here instead of returning one of them.
            return resultReport.Test.Single();
        }

        public Configuration CreateSystemConfig(AivConfig config)
        {
            Parameter.RequiresNotNull(config);

            var returnedConfiguration = new Configuration();
            // Entries are added in a fixed order: the System entry first, then one Device entry
            // per device, one ExcludedDevices wrapper, the Stream entries, the Storage entries and
            // last the considerations; the report lists them in this order.
            var configurations = new List<Configuration> { GetSystemConfiguration(config.TestData) };

            configurations.AddRange(config.TestData.DeviceSettings.Select(GetDeviceConfiguration));
            // The excluded-device wrapper is added even when the list is empty, in which case its
            // Configuration1 is an empty array.
            configurations.Add(GetExcludedDevices(config.TestData.ExcludedDevices));

            // One Stream entry is made per camera of each device, the same count that the Device
            // entry records as nbrOfStreams.
            foreach (var device in config.TestData.DeviceSettings)
            {
                foreach (var camera in device.CameraSettings)
                {
                    int stream;
                    // VideoSourcesPort is read as a zero-based number and shifted to a one-based
                    // index: "0" gives 1 and "3" gives 4, while a null or non-numeric value falls
                    // back to DefaultCameraIndex, so it also gives 1.
                    var cameraport = int.TryParse(camera.VideoSourcesPort, out stream) ? stream + 1 : DefaultCameraIndex;
                    var recordingSettings = camera.RecordingSettings;
                    configurations.Add(GetStreamConfiguration(device, recordingSettings, camera.CameraName, cameraport));
                }
            }

            configurations.AddRange(config.TestData.StorageSettings.Select(GetStorageConfiguration));
            // SelectMany flattens the considerations of all devices into the same list, after the
            // storage entries.
            configurations.AddRange(config.TestData.DeviceSettings.SelectMany(testEvaluationService.GetConsideration));

            // Configuration1 holds the child entries; Type and Id mark this as the top-level
            // system configuration.
            returnedConfiguration.Configuration1 = configurations.ToArray();
            returnedConfiguration.Type = SystemConfigurationType;
            returnedConfiguration.Id = SystemConfigurationId;

            return returnedConfiguration;
        }

        public string SerializeToXml(object input)
        {
            // Passing an explicit namespace set makes the output declare these two prefixes
            // instead of the serializer's default namespace declarations.
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(NameSpaceTns, NamespaceTnsUrl);
            namespaces.Add(NameSpaceXsi, NamespaceXsiUrl);

            // The serializer is built for the runtime type of input, so any report object can be
            // passed; a null input fails at GetType before anything is written.
            var serializer = new XmlSerializer(input.GetType());

            using (var memoryStream = new MemoryStream())
            {
                serializer.Serialize(memoryStream, input, namespaces);
                // Rewinding is required because Serialize leaves the position at the end of the
                // stream, where ReadToEnd would return an empty string.
                memoryStream.Position = 0;

                // The written bytes are decoded as UTF-8 and returned as one string.
                return new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd();
            }
        }

        public Test SetTestResult(Test test, string type, TestResult result, IReadOnlyList<Subject> snapshots = null)
        {
            // Snapshot subjects are appended after the existing ones into a new array; the test
            // object itself is updated and returned, not copied.
            if (snapshots != null)
            {
                var subjects = new List<Subject>();
                subjects.AddRange(test.Subjects);
                subjects.AddRange(snapshots);
                test.Subjects = subjects.ToArray();
            }

            // Storage subjects without measurements are dropped whether or not snapshots were
            // added, while subjects of any other type stay even when empty.
            test.Subjects = RemoveStoragesWithoutMeasurements(test.Subjects);
            test.Type = type;
            test.Result = result;
            return test;
        }

        public Test SetStressTestResult(Test test, string type, TestResult result)
        {
            Parameter.RequiresNotNull(test);
            // Unlike SetTestResult, this leaves Subjects untouched, so storage subjects without
            // measurements remain in the test.
            test.Type = type;
            test.Result = result;
            return test;
        }

        public async Task<Test> GetTestsAsync(IRecordingEngine recordingEngine)
        {
            // Only a running engine is stopped and its report converted; an idle engine yields
            // null without StopAsync being called.
            if (await recordingEngine.IsRunningAsync())
            {
                var report = await recordingEngine.StopAsync();
                return ConvertXmlRecordings(report);
            }

            return null;
        }

        /// <summary>
        /// Each input string holds comma-separated time:value pairs, and all pairs of all strings
        /// are collected in order into one list. For "10:1.5,20:2" the result is two samples: time
        /// 10 with value 1.5, and time 20 with value 2.
        /// </summary>
        private static List<Sample> ParseSampleList(string[] samples)
        {
            var parsed = new List<Sample>();

            // A null array gives an empty list, not null.
            if (samples == null)
            {
                return parsed;
            }

            foreach (var listItem in samples)
            {
                foreach (var sampleString in listItem.Split(','))
                {
                    // Every pair is expected to contain a colon, since split[1] is read directly;
                    // any text after a second colon is ignored.
                    var split = sampleString.Split(':');
                    // NumberStyles.None accepts digits only, so a time with a sign, decimal point
                    // or surrounding spaces fails to parse and, like any failed parse, becomes 0.
                    double.TryParse(split[0], NumberStyles.None, CultureInfo.InvariantCulture, out double time);
                    // The value accepts NumberStyles.Any, which allows signs, decimals, exponents
                    // and surrounding spaces; a failed parse gives 0 and the sample is still
                    // added.
                    float.TryParse(split[1], NumberStyles.Any, CultureInfo.InvariantCulture, out float value);
                    parsed.Add(new Sample { Time = time, Value = value });
                }
            }

            return parsed;
        }

        /// <summary>
        /// The System entry is identified by the system name and records name, systemId,
        /// mainApplicationVersion and customer as text values.
        /// </summary>
        private Configuration GetSystemConfiguration(AivTestData testData)
        {
            Parameter.RequiresNotNull(testData);

            var returnedConfiguration = new Configuration
                                            {
                                                Type = ConfigurationTypeSystem,
                                                Id = testData.SystemName,
                                                Info = new[]
                                                           {
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameName,
                                                                       Value = testData.SystemName
                                                                   }, 
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameSystemId,
                                                                       Value = testData.SystemId
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameMainApplicationVersion,
                                                                       Value = testData.MainApplicationVersion
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameCustomer,
                                                                       Value = testData.Customer
                                                                   }
                                                           }
                                            };
            return returnedConfiguration;
        }

        /// <summary>
        /// Wraps one child entry per excluded device inside a single ExcludedDevices entry. Its Id
        /// is a new GUID on every call, so two reports built from the same config differ in this
        /// Id.
        /// </summary>
        private Configuration GetExcludedDevices(IList<AivExcludedDevice> devices)
        {
            var configuration = new List<Configuration>();
            configuration.AddRange(devices.Select(GetExcludedDeviceConfiguration));

            return new Configuration
                        {
                            Type = ConfigurationExcludedTypeDevice,
                            Id = Guid.NewGuid().ToString(),
                            Configuration1 = configuration.ToArray()
                        };
        }

        /// <summary>
        /// Child entries share the ExcludedDevices type with their wrapper and are told apart by
        /// Id, the device serial number; besides the device's identity they carry its name and
        /// exclusionInfo.
        /// </summary>
        private Configuration GetExcludedDeviceConfiguration(AivExcludedDevice device)
        {
            Parameter.RequiresNotNull(device);

            var info = new InformativeProperty[]
                              {
                                  new InformativeProperty
                                      {
                                          Name = ConfigurationNameIpAddress,
                                          Value = device.IpAddress
                                      },
                                  new InformativeProperty
                                      {
                                          Name = ConfigurationNameSerialNumber,
                                          Value = device.SerialNumber,
                                      },
                                  new InformativeProperty
                                      {
                                          Name = ConfigurationNameFirmware,
                                          Value = device.Firmware,
                                      },
                                  new InformativeProperty
                                      {
                                          Name = ConfigurationNameModel,
                                          Value = device.Model,
                                      },
                                  new InformativeProperty
                                      {
                                          Name = ConfigurationExclusionName,
                                          Value = device.Name,
                                      },
                                  new InformativeProperty
                                      {
                                          Name = ConfigurationExclusionInfo,
                                          Value = device.ExclusionInfo,
                                      },
                              };

            var returnedConfiguration = new Configuration
                                            {
                                                Type = ConfigurationExcludedTypeDevice,
                                                Id = device.SerialNumber,
                                                Info = info
                                            };

            return returnedConfiguration;
        }

        /// <summary>
        /// A Device entry uses the serial number as Id; numbers such as the stream count and port
        /// are written with the invariant culture, so the report text does not depend on the
        /// machine's locale.
        /// </summary>
        private Configuration GetDeviceConfiguration(AivDeviceSettings device)
        {
            Parameter.RequiresNotNull(device);

            var returnedConfiguration = new Configuration
                                            {
                                                Type = ConfigurationTypeDevice,
                                                Id = device.SerialNumber,
                                                Info = new[]
                                                           {
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameIpAddress,
                                                                       Value = device.IpAddress
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameSerialNumber,
                                                                       Value = device.SerialNumber,
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameFirmware,
                                                                       Value = device.Firmware,
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameModel,
                                                                       Value = device.Model,
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameNbrOfStreams,
                                                                       Value = device.CameraSettings.Count.ToString(CultureInfo.InvariantCulture),
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNamePort,
                                                                       Value = device.Port.ToString(CultureInfo.InvariantCulture),
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameSubnetMask,
                                                                       Value = device.SubnetMask
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameDefaultRouter,
                                                                       Value = device.DefaultRouter
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameDnsServer,
                                                                       Value = device.DnsServer
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameNtpServer,
                                                                       Value = device.NtpServer
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameDhcpServer,
                                                                       Value = device.DhcpServer
                                                                   }
                                                           }
                                            };
            return returnedConfiguration;
        }

        /// <summary>
        /// A Stream entry describes one camera of a device, using the settings of the profile that
        /// RecordingProfileHelper.GetHighestUsedRecordingProfile picks from the camera's recording
        /// settings.
        /// </summary>
        private Configuration GetStreamConfiguration(AivDeviceSettings device, AivRecordingSettings settings, string cameraName, int cameraPort)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(settings);

            var recordingProfile = RecordingProfileHelper.GetHighestUsedRecordingProfile(settings);
            // The Id joins serial number and camera port with a colon, so serial S1 with port 2
            // gives "S1:2", which keeps streams of one device apart as long as their ports differ;
            // streamId repeats the port alone.
            var returnedConfiguration = new Configuration
                                            {
                                                Type = ConfigurationTypeStream,
                                                Id = device.SerialNumber + ":" + cameraPort.ToString(CultureInfo.InvariantCulture),
                                                Info = new[]
                                                           {
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationStreamNameName,
                                                                       Value = cameraName
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameFps,
                                                                       Value = recordingProfile.Fps.ToString(CultureInfo.InvariantCulture),
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameVideoCodec,
                                                                       Value = recordingProfile.VideoCodec
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameResolution,
                                                                       Value = recordingProfile.Resolution
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameCompression,
                                                                       Value = recordingProfile.Compression.ToString(CultureInfo.InvariantCulture),
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameStreamId,
                                                                       Value = cameraPort.ToString(CultureInfo.InvariantCulture),
                                                                   }
                                                           }
                                            };
            return returnedConfiguration;
        }

        /// <summary>
        /// A Storage entry uses the storage Id and records the directory and the three size and
        /// usage figures as invariant-culture text.
        /// </summary>
        private Configuration GetStorageConfiguration(AivStorageSettings storage)
        {
            Parameter.RequiresNotNull(storage);
            
            var returnedConfiguration = new Configuration
                                            {
                                                Type = ConfigurationTypeStorage,
                                                Id = storage.Id,
                                                Info = new[]
                                                           {
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNamePath,
                                                                       Value = storage.Directory
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameDiskSize,
                                                                       Value = storage.DiskSizeMb.ToString(CultureInfo.InvariantCulture),
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameMaxUsage,
                                                                       Value = storage.MaxUsagePercent.ToString(CultureInfo.InvariantCulture),
                                                                   },
                                                               new InformativeProperty
                                                                   {
                                                                       Name = ConfigurationNameOtherUsage,
                                                                       Value = storage.OtherUseMb.ToString(CultureInfo.InvariantCulture),
                                                                   }
                                                           }
                                            };

            return returnedConfiguration;
        }

        /// <summary>
        /// Keeps every subject not of type Storage, and keeps Storage subjects only when Measurable
        /// is set; from a Storage without measurements, a Storage with measurements and a Device,
        /// the last two remain.
        /// </summary>
        private Subject[] RemoveStoragesWithoutMeasurements(Subject[] subjects)
        {
            return subjects.Where(sub => sub.Measurable != null || sub.Type != ConfigurationTypeStorage).ToArray();
        }
    }
}
