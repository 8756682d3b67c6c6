/*
 * A storage subject that takes its Id from the configuration. It reads disk size, max usage and
 * other use from the Info entries named "diskSize", "maxUsage" and "otherUsage", and any missing
 * entry leaves its property null.
 */
using Telvonex.Aiv.Windows.Facades;

using System;
using System.Linq;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects {
	public class Storage : Subject {
		public Storage(Configuration config, Facades.Subject streamNormalTest, Facades.Subject streamLowLightTest) : base(streamNormalTest, streamLowLightTest) {
			this.Id = config.Id;
			this.DiskSize = config.Info.FirstOrDefault(i => i.Name == "diskSize")?.Value;
			this.MaxUsage = config.Info.FirstOrDefault(i => i.Name == "maxUsage")?.Value;
			this.OtherUse = config.Info.FirstOrDefault(i => i.Name == "otherUsage")?.Value;
		}

		public String DiskSize { get; set; }
		public String MaxUsage { get; set; }
		public String OtherUse { get; set; }
		/// <summary>
		/// Never set in this class.
		/// </summary>
		public String FreeSize { get; set; }
	}
}
