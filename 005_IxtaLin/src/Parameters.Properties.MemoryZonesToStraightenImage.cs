/*
 * Adds name builders to the Properties group: three leaves appended to the MemoryZones root, and
 * small groups that each take the parent root and add their own segment plus a dot. Every leaf is
 * that root plus a fixed suffix, so a StraightenImage root of "B.StraightenImage." gives
 * "B.StraightenImage.Automatic".
 */
namespace IxtaLin
{
    using System;


    public static partial class Parameters
    {
        public partial class _Properties
        {
            public partial class _MemoryZones
            {
                /// <summary>
                /// These leaves append to the root held by the _MemoryZones group, following the
                /// same root-plus-suffix rule.
                /// </summary>
                public String MaxNbrOfMemoryZones { get { return root + "MaxNbrOfMemoryZones"; } }
                public String MemoryZones { get { return root + "MemoryZones"; } }
                public String Version { get { return root + "Version"; } }
            }
            public class _MultiDevice
            {
                private readonly String root;
                /// <summary>
                /// As with the other groups, a parent root of "B." gives "B.MultiDevice.".
                /// </summary>
                internal _MultiDevice(String parentRoot) { root = String.Format("{0}MultiDevice.", parentRoot); }
                public string MultiDeviceProperties { get { return root + "MultiDeviceProperties"; } }
            }
            public class _AutoTracking
            {
                private readonly String root;
                internal _AutoTracking(String parentRoot) { root = String.Format("{0}AutoTracking.", parentRoot); }
                public string AutoTracking { get { return root + "AutoTracking"; } }
            }
            public class _IndicationLed
            {
                private readonly String root;
                internal _IndicationLed(String parentRoot) { root = String.Format("{0}IndicationLed.", parentRoot); }
                public string IndicationLed { get { return root + "IndicationLed"; } }
            }
            public class _SirenAndLight
            {
                private readonly String root;
                internal _SirenAndLight(String parentRoot) { root = String.Format("{0}SirenAndLight.", parentRoot); }
                /// <summary>
                /// The leaf is "SirenAndLight2" under "SirenAndLight.", giving names like
                /// "B.SirenAndLight.SirenAndLight2".
                /// </summary>
                public string SirenAndLight2 { get { return root + "SirenAndLight2"; } }
            }
            public class _StraightenImage
            {
                private readonly String root;
                internal _StraightenImage(String parentRoot) { root = String.Format("{0}StraightenImage.", parentRoot); }
                public string Automatic { get { return root + "Automatic"; } }
                public string StraightenImage { get { return root + "StraightenImage"; } }
                /// <summary>
                /// The same "Version" suffix also appears under MemoryZones; the different group
                /// roots keep the two names apart.
                /// </summary>
                public string Version { get { return root + "Version"; } }
            }
        }
    }
}
