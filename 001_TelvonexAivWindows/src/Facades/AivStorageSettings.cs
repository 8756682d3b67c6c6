/*
 * One storage location as XML attributes, holding its directory, usage limits and sizes in
 * megabytes, and its access credentials.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    [Serializable]
    public class AivStorageSettings
    {
        [XmlAttribute("id")] public string Id { get; set; }

        [XmlAttribute("directory")] public string Directory { get; set; }

        /// <summary>
        /// The limit and usage percentages are plain ints with no range check here.
        /// </summary>
        [XmlAttribute("maxUsagePercent")] public int MaxUsagePercent { get; set; }

        [XmlAttribute("usedPercent")] public int UsedPercent { get; set; }

        /// <summary>
        /// The sizes are int megabyte counts, and absent attributes read back as 0.
        /// </summary>
        [XmlAttribute("diskSizeMB")] public int DiskSizeMb { get; set; }

        [XmlAttribute("usedSizeMB")] public int UsedSizeMb { get; set; }

        [XmlAttribute("otherUseMB")] public int OtherUseMb { get; set; }

        [XmlAttribute("freeMB")] public int FreeMb { get; set; }

        /// <summary>
        /// Written as plain attribute text like any other property.
        /// </summary>
        [XmlAttribute("password")] public string Password { get; set; }

        [XmlAttribute("username")] public string Username { get; set; }
    }
}
