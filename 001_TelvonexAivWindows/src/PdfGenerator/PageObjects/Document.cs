/*
 * Holds the data for one generated report as plain settable properties with no logic. Nothing is
 * initialised, so the lists stay null until assigned. The count properties are set independently
 * of the lists, so nothing here keeps, for example, ExcludedDevicesCount equal to
 * ExcludedDevices.Count.
 */
using System;
using System.Collections.Generic;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class Document
    {
        public Ralnono Ralnono { get; set; }

        public Customer Customer { get; set; }

        public DateTime Time { get; set; }

        public Installation Installation { get; set; }

        public int ExcludedDevicesCount { get; set; }

        public int ConsiderationsCount { get; set; }

        public int TestedDevicesCount { get; set; }

        public List<Consideration> Considerations { get; set; }

        public List<Device> Devices { get; set; }

        public List<ExcludedDevice> ExcludedDevices { get; set; }

        public List<Storage> Storages { get; set; }

        public Result Result { get; set; }

        public string Id { get; set; }
    }
}
