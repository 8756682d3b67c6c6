/*
 * Builds the report view of one camera device. CreateDevice reads network, firmware and identity
 * values from the device configuration's Info entries, and the id and name from the camera
 * configuration. It flags firmware, router, DNS and NTP when a matching consideration exists. It
 * then runs the base issue and measurement collection on the device test subjects and parses the
 * normal snapshot. The constructor is private and only stores values, so CreateDevice is the way
 * to build one, and its steps after construction must run on the new instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class Device : Subject
    {
        /// <summary>
        /// Only stores already resolved values; the normal and low-light streams go to the base
        /// Subject, while the device test subjects are used later by CreateDevice.
        /// </summary>
        private Device(
            Facades.Subject normalStream,
            Facades.Subject lowLightStream,
            string id,
            string ipAddress,
            string httpsPort,
            ConsiderationProperty firmware,
            string model,
            string isUsingDhcp,
            string subnetMask,
            ConsiderationProperty defaultRouter,
            ConsiderationProperty primaryDns,
            ConsiderationProperty dnsServer,
            string name,
            string serialNumber,
            VideoProfile videoProfile,
            Snapshot normalSnapshot)
            : base(normalStream, lowLightStream)
        {
            this.Id = id;
            this.IpAddress = ipAddress;
            this.HttpsPort = httpsPort;
            this.Firmware = firmware;
            this.Model = model;
            this.IsUsingDhcp = isUsingDhcp;
            this.SubnetMask = subnetMask;
            this.DefaultRouter = defaultRouter;
            this.PrimaryDns = primaryDns;
            this.NtpServer = dnsServer;
            this.Name = name;
            this.Serialnumber = serialNumber;
            this.UsedVideoProfile = videoProfile;
            this.NormalSnapshot = normalSnapshot;
        }

        public ConsiderationProperty Firmware { get; }

        public string Model { get; }

        public string IpAddress { get; }

        public string IsUsingDhcp { get; }

        public string SubnetMask { get; }

        public ConsiderationProperty DefaultRouter { get; }

        public ConsiderationProperty PrimaryDns { get; }

        public ConsiderationProperty NtpServer { get; }

        public string HttpsPort { get; }

        public string Name { get; }

        public Snapshot NormalSnapshot { get; }

        public Snapshot LowLightSnapshot { get; }

        public VideoProfile UsedVideoProfile { get; }

        public string Serialnumber { get; }

        /// <summary>
        /// Each First lookup throws InvalidOperationException if the named Info entry is missing,
        /// so both configurations must carry every listed key. normalSnapshot must be non-null
        /// because ParseSnapshot is called on it.
        /// </summary>
        public static Device CreateDevice(
            Facades.Configuration deviceConfig,
            Facades.Configuration cameraConfig,
            IReadOnlyList<Facades.Configuration> considerations,
            Facades.Subject normalStream,
            Facades.Subject lowLightStream,
            Facades.Subject devNormalTest,
            Facades.Subject devLowLightTest,
            Snapshot normalSnapshot)
        {
            var result = new Device(
                normalStream,
                lowLightStream,
                cameraConfig.Id,
                deviceConfig.Info.First(i => i.Name == "ipAddress").Value,
                deviceConfig.Info.First(i => i.Name == "port").Value,
                GetFirmware(deviceConfig, considerations),
                deviceConfig.Info.First(c => c.Name == "model").Value,
                ConvertToIsUsingDhcp(deviceConfig.Info.First(c => c.Name == "dhcpServer").Value),
                deviceConfig.Info.First(c => c.Name == "subnetMask").Value,
                GetDefaultRouter(deviceConfig, considerations),
                GetPrimaryDns(deviceConfig, considerations),
                GetNtpServer(deviceConfig, considerations),
                cameraConfig.Info.First(i => i.Name == "name").Value,
                deviceConfig.Info.First(i => i.Name == "serialNumber").Value,
                new VideoProfile(cameraConfig),
                normalSnapshot);

            // These calls need the built instance, so they come after the constructor; collection
            // uses the device test subjects, not the streams given to the base.
            result.CollectIssues(devNormalTest, devLowLightTest);
            result.CollectMeasurements(devNormalTest, devLowLightTest);
            result.NormalSnapshot.ParseSnapshot();

            return result;
        }

        /// <summary>
        /// The flag is true when any consideration in the list has an id containing ":Firmware",
        /// matched case-sensitively anywhere in the id and not filtered by device here:
        /// "cam1:Firmware" counts, "cam1:firmware" does not.
        /// </summary>
        private static ConsiderationProperty GetFirmware(
            Facades.Configuration deviceConfig,
            IReadOnlyList<Facades.Configuration> considerations)
        {
            return new ConsiderationProperty(
                deviceConfig.Info.First(c => c.Name == "firmware").Value,
                considerations.Any(a => a.Id.Contains(":Firmware")));
        }

        /// <summary>
        /// Exact, case-sensitive match: "dhcp" gives "Yes", while "DHCP", "static", an empty string
        /// or null give "No".
        /// </summary>
        private static string ConvertToIsUsingDhcp(string dhcp) => dhcp == "dhcp" ? "Yes" : "No";

        /// <summary>
        /// Same pattern as GetFirmware: the value comes from "defaultRouter" and the flag from any
        /// consideration id containing ":DefaultRouter".
        /// </summary>
        private static ConsiderationProperty GetDefaultRouter(
            Facades.Configuration deviceConfig,
            IReadOnlyList<Facades.Configuration> considerations)
        {
            return new ConsiderationProperty(
                deviceConfig.Info.First(c => c.Name == "defaultRouter").Value,
                considerations.Any(a => a.Id.Contains(":DefaultRouter")));
        }

        /// <summary>
        /// The value comes from the "dnsServer" entry and the flag from ids containing
        /// ":DnsServer".
        /// </summary>
        private static ConsiderationProperty GetPrimaryDns(
            Facades.Configuration deviceConfig,
            IReadOnlyList<Facades.Configuration> considerations)
        {
            return new ConsiderationProperty(
                deviceConfig.Info.First(c => c.Name == "dnsServer").Value,
                considerations.Any(a => a.Id.Contains(":DnsServer")));
        }

        /// <summary>
        /// The value comes from "ntpServer" and the flag from ids containing ":NtpServer"; the
        /// result is stored as NtpServer.
        /// </summary>
        private static ConsiderationProperty GetNtpServer(
            Facades.Configuration deviceConfig,
            IReadOnlyList<Facades.Configuration> considerations)
        {
            return new ConsiderationProperty(
                deviceConfig.Info.First(c => c.Name == "ntpServer").Value,
                considerations.Any(a => a.Id.Contains(":NtpServer")));
        }
    }
}
