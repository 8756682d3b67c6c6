/*
 * Builds dotted parameter-name strings for the PTZ branch of the parameter tree; no values are
 * read or stored, only names are formed. Each group object takes its parent's root in an internal
 * constructor, appends its own segment and a dot, and leaf properties append a final name with no
 * trailing dot. Indexed groups add a letter and an index, such as "L2.", or a bare "*." segment
 * for the wildcard form. Every accessor builds a new object or string on each call, so nothing is
 * cached or shared between calls. Callers chain accessors from the top, for example
 * Limit.L(2).MaxPan.
 */
namespace IxtaLin
{
    using Telvonex.Core.Contracts;
    using System;


    public static partial class Parameters
    {
        /// <summary>
        /// Root group of the branch; every nested group below reaches its full prefix by being
        /// built from this object's root.
        /// </summary>
        public class _PTZ
        {
            /// <summary>
            /// Full prefix ending in a dot, such as "A.PTZ." for a parent root of "A."; it is
            /// readonly, so the names this object hands out never change after construction.
            /// </summary>
            private readonly String root;
            /// <summary>
            /// String.Format writes a null parent root as an empty string, so a null parent gives
            /// just "PTZ.".
            /// </summary>
            internal _PTZ(String parentRoot) { root = String.Format("{0}PTZ.", parentRoot); }
            /// <summary>
            /// Limit group: adds "Limit." and hands out per-index L groups that carry the min and
            /// max leaf names.
            /// </summary>
            public class _Limit
            {
                private readonly String root;
                internal _Limit(String parentRoot) { root = String.Format("{0}Limit.", parentRoot); }
                /// <summary>
                /// One indexed or wildcard entry under Limit; its root already ends in a dot, so
                /// each leaf below just appends a name.
                /// </summary>
                public class _L
                {
                    private readonly String root;
                    internal _L(String parentRoot, String template) 
                    {
                        // Only the exact string "*" drops the letter prefix, and an index string
                        // can never equal "*", so the two cases cannot mix. For example, template
                        // "2" gives pattern "L" and template "*" gives an empty pattern.
                        var pattern = template.Equals("*") ? String.Empty : "L";
                        // With parent "A.PTZ.Limit.", template "2" yields "A.PTZ.Limit.L2." and
                        // template "*" yields "A.PTZ.Limit.*.".
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template); 
                    }
                    /// <summary>
                    /// Leaf names are the entry root plus a fixed suffix, so L(2).MaxBrightness is
                    /// "A.PTZ.Limit.L2.MaxBrightness".
                    /// </summary>
                    public String MaxBrightness { get { return root + "MaxBrightness"; } }
                    public String MaxFieldAngle { get { return root + "MaxFieldAngle"; } }
                    public String MaxFocus { get { return root + "MaxFocus"; } }
                    public String MaxIris { get { return root + "MaxIris"; } }
                    public String MaxPan { get { return root + "MaxPan"; } }
                    public String MaxTilt { get { return root + "MaxTilt"; } }
                    public String MaxZoom { get { return root + "MaxZoom"; } }
                    public String MinBrightness { get { return root + "MinBrightness"; } }
                    public String MinFieldAngle { get { return root + "MinFieldAngle"; } }
                    public String MinFocus { get { return root + "MinFocus"; } }
                    public String MinIris { get { return root + "MinIris"; } }
                    public String MinPan { get { return root + "MinPan"; } }
                    public String MinTilt { get { return root + "MinTilt"; } }
                    public String MinZoom { get { return root + "MinZoom"; } }
                }
                /// <summary>
                /// Turns a numeric index into the template string. A non-negative Int32 formats as
                /// plain digits, so L(0) gives "L0." and the largest value gives "L2147483647.".
                /// </summary>
                public _L L(Int32 index) 
                {
                    // The condition index >= 0 goes to Parameter.Requires before any name is
                    // built, so only checked indexes reach the constructor.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _L(root, index.ToString());
                }
                /// <summary>
                /// Wildcard entry: it passes "*" as the template, so leaves come out as
                /// "A.PTZ.Limit.*.MaxPan" with no "L" letter.
                /// </summary>
                public _L L_All { get { return new _L(root, "*"); } }
            }
            /// <summary>
            /// Preset group: adds "Preset." and hands out preset entries, each of which can open
            /// its own Position sub-group.
            /// </summary>
            public class _Preset
            {
                private readonly String root;
                internal _Preset(String parentRoot) { root = String.Format("{0}Preset.", parentRoot); }
                /// <summary>
                /// One preset entry; besides its own leaves, it is the parent of a Position group,
                /// so its root becomes part of every position name.
                /// </summary>
                public class _P
                {
                    /// <summary>
                    /// Position sub-group under a preset entry; it appends "Position." to the entry
                    /// root and indexes positions with its own P.
                    /// </summary>
                    public class _Position
                    {
                        /// <summary>
                        /// Inside _Position, the name _P refers to this inner class and not to the
                        /// enclosing preset entry. Both classes build "P&lt;index&gt;." or "*." the
                        /// same way, but they expose different leaves.
                        /// </summary>
                        public class _P
                        {
                            private readonly String root;
                            /// <summary>
                            /// Same rule as the other indexed groups: "*" gives "*." and anything
                            /// else gives "P" plus the template and a dot.
                            /// </summary>
                            internal _P(String parentRoot, String template)
                            {
                                var pattern = template.Equals("*") ? String.Empty : "P";
                                root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                            }
                            public String Data { get { return root + "Data"; } }
                            public String Name { get { return root + "Name"; } }
                        }
                        private readonly String root;
                        internal _Position(String parentRoot) { root = String.Format("{0}Position.", parentRoot); }
                        /// <summary>
                        /// Returns the inner position class, so P(3).Name here appends to a
                        /// position root and not to a preset root.
                        /// </summary>
                        public _P P(Int32 index)
                        {
                            // The index is checked with Parameter.Requires before the position
                            // name is built, as in every other indexed accessor.
                            Parameter.Requires(index >= 0, "index must be greater than or zero");
                            return new _P(root, index.ToString());
                        }
                        /// <summary>
                        /// Wildcard position under whatever preset root this group was built from.
                        /// Under P_All of the preset group, it yields
                        /// "A.PTZ.Preset.*.Position.*.Name".
                        /// </summary>
                        public _P P_All { get { return new _P(root, "*"); } }
                    }
                    private readonly String root;
                    /// <summary>
                    /// Within this class, _P names the preset entry itself; it is called from the
                    /// Preset group's P and P_All.
                    /// </summary>
                    internal _P(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "P";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String HomePosition { get { return root + "HomePosition"; } }
                    public String ImageSource { get { return root + "ImageSource"; } }
                    public String Name { get { return root + "Name"; } }
                    /// <summary>
                    /// Builds from this entry's root, so Preset.P(1).Position.P(3).Data becomes
                    /// "A.PTZ.Preset.P1.Position.P3.Data".
                    /// </summary>
                    public _Position Position { get { return new _Position(root); } }
                }
                /// <summary>
                /// Index form for preset entries: P(1) gives "A.PTZ.Preset.P1.".
                /// </summary>
                public _P P(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _P(root, index.ToString());
                }
                /// <summary>
                /// Wildcard preset entry: "A.PTZ.Preset.*.", with the "P" letter omitted.
                /// </summary>
                public _P P_All { get { return new _P(root, "*"); } }
            }
            /// <summary>
            /// Support group: adds "Support." and uses letter "S" for its indexed entries.
            /// </summary>
            public class _Support
            {
                private readonly String root;
                internal _Support(String parentRoot) { root = String.Format("{0}Support.", parentRoot); }
                /// <summary>
                /// One Support entry; every leaf here is its root plus a fixed capability name.
                /// </summary>
                public class _S
                {
                    private readonly String root;
                    internal _S(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "S";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String AbsoluteBrightness { get { return root + "AbsoluteBrightness"; } }
                    public String AbsoluteFocus { get { return root + "AbsoluteFocus"; } }
                    public String AbsoluteIris { get { return root + "AbsoluteIris"; } }
                    public String AbsolutePan { get { return root + "AbsolutePan"; } }
                    public String AbsoluteTilt { get { return root + "AbsoluteTilt"; } }
                    public String AbsoluteZoom { get { return root + "AbsoluteZoom"; } }
                    public String ActionNotification { get { return root + "ActionNotification"; } }
                    public String AreaZoom { get { return root + "AreaZoom"; } }
                    public String AutoFocus { get { return root + "AutoFocus"; } }
                    public String AutoIrCutFilter { get { return root + "AutoIrCutFilter"; } }
                    public String AutoIris { get { return root + "AutoIris"; } }
                    public String Auxiliary { get { return root + "Auxiliary"; } }
                    public String BackLight { get { return root + "BackLight"; } }
                    public String ContinuousBrightness { get { return root + "ContinuousBrightness"; } }
                    public String ContinuousFocus { get { return root + "ContinuousFocus"; } }
                    public String ContinuousIris { get { return root + "ContinuousIris"; } }
                    public String ContinuousPan { get { return root + "ContinuousPan"; } }
                    public String ContinuousTilt { get { return root + "ContinuousTilt"; } }
                    public String ContinuousZoom { get { return root + "ContinuousZoom"; } }
                    public String DevicePreset { get { return root + "DevicePreset"; } }
                    public String DigitalZoom { get { return root + "DigitalZoom"; } }
                    public String GenericHTTP { get { return root + "GenericHTTP"; } }
                    public String IrCutFilter { get { return root + "IrCutFilter"; } }
                    public String JoyStickEmulation { get { return root + "JoyStickEmulation"; } }
                    public String LensOffset { get { return root + "LensOffset"; } }
                    public String OSDMenu { get { return root + "OSDMenu"; } }
                    public String ProportionalSpeed { get { return root + "ProportionalSpeed"; } }
                    public String RelativeBrightness { get { return root + "RelativeBrightness"; } }
                    public String RelativeFocus { get { return root + "RelativeFocus"; } }
                    public String RelativeIris { get { return root + "RelativeIris"; } }
                    public String RelativePan { get { return root + "RelativePan"; } }
                    public String RelativeTilt { get { return root + "RelativeTilt"; } }
                    public String RelativeZoom { get { return root + "RelativeZoom"; } }
                    public String ServerPreset { get { return root + "ServerPreset"; } }
                    public String SpeedCtl { get { return root + "SpeedCtl"; } }
                }
                /// <summary>
                /// S(4) gives "A.PTZ.Support.S4." once Parameter.Requires has been given index
                /// &gt;= 0.
                /// </summary>
                public _S S(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _S(root, index.ToString());
                }
                public _S S_All { get { return new _S(root, "*"); } }
            }
            /// <summary>
            /// Various group: adds "Various." and uses letter "V" for its indexed entries.
            /// </summary>
            public class _Various
            {
                private readonly String root;
                internal _Various(String parentRoot) { root = String.Format("{0}Various.", parentRoot); }
                public class _V
                {
                    private readonly String root;
                    internal _V(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "V";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String AutoFocus { get { return root + "AutoFocus"; } }
                    public String AutoIris { get { return root + "AutoIris"; } }
                    public String BackLight { get { return root + "BackLight"; } }
                    public String BackLightEnabled { get { return root + "BackLightEnabled"; } }
                    public String BrightnessEnabled { get { return root + "BrightnessEnabled"; } }
                    public String CtlQueueLimit { get { return root + "CtlQueueLimit"; } }
                    public String CtlQueuePollTime { get { return root + "CtlQueuePollTime"; } }
                    public String CtlQueueing { get { return root + "CtlQueueing"; } }
                    public String FocusEnabled { get { return root + "FocusEnabled"; } }
                    public String HomePresetSet { get { return root + "HomePresetSet"; } }
                    public String IrCutFilter { get { return root + "IrCutFilter"; } }
                    public String IrCutFilterEnabled { get { return root + "IrCutFilterEnabled"; } }
                    public String IrisEnabled { get { return root + "IrisEnabled"; } }
                    public String Locked { get { return root + "Locked"; } }
                    public String MaxProportionalSpeed { get { return root + "MaxProportionalSpeed"; } }
                    public String PTZCounter { get { return root + "PTZCounter"; } }
                    public String PanEnabled { get { return root + "PanEnabled"; } }
                    public String PanOffset { get { return root + "PanOffset"; } }
                    public String ProportionalSpeedEnabled { get { return root + "ProportionalSpeedEnabled"; } }
                    public String ReturnToOverview { get { return root + "ReturnToOverview"; } }
                    public String SpeedCtlEnabled { get { return root + "SpeedCtlEnabled"; } }
                    public String TiltEnabled { get { return root + "TiltEnabled"; } }
                    public String ZoomEnabled { get { return root + "ZoomEnabled"; } }
                }
                /// <summary>
                /// V(0) gives "A.PTZ.Various.V0."; the index is checked first, as elsewhere.
                /// </summary>
                public _V V(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _V(root, index.ToString());
                }
                public _V V_All { get { return new _V(root, "*"); } }
            }
            /// <summary>
            /// Camera port names form a fixed set with no index method, so only the listed numbers
            /// can be produced, each as "A.PTZ.CamPorts.Cam&lt;n&gt;Port".
            /// </summary>
            public class _CamPorts
            {
                private readonly String root;
                internal _CamPorts(String parentRoot) { root = String.Format("{0}CamPorts.", parentRoot); }
                public String Cam10Port { get { return root + "Cam10Port"; } }
                public String Cam11Port { get { return root + "Cam11Port"; } }
                public String Cam12Port { get { return root + "Cam12Port"; } }
                public String Cam13Port { get { return root + "Cam13Port"; } }
                public String Cam1Port { get { return root + "Cam1Port"; } }
                public String Cam2Port { get { return root + "Cam2Port"; } }
                public String Cam3Port { get { return root + "Cam3Port"; } }
                public String Cam4Port { get { return root + "Cam4Port"; } }
                public String Cam5Port { get { return root + "Cam5Port"; } }
                public String Cam6Port { get { return root + "Cam6Port"; } }
                public String Cam7Port { get { return root + "Cam7Port"; } }
                public String Cam8Port { get { return root + "Cam8Port"; } }
                public String Cam9Port { get { return root + "Cam9Port"; } }
            }
            /// <summary>
            /// ImageSource group: letter "I" for its entries, which carry a single leaf.
            /// </summary>
            public class _ImageSource
            {
                private readonly String root;
                internal _ImageSource(String parentRoot) { root = String.Format("{0}ImageSource.", parentRoot); }
                public class _I
                {
                    private readonly String root;
                    internal _I(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "I";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String PTZEnabled { get { return root + "PTZEnabled"; } }
                }
                /// <summary>
                /// I(1).PTZEnabled gives "A.PTZ.ImageSource.I1.PTZEnabled".
                /// </summary>
                public _I I(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _I(root, index.ToString());
                }
                public _I I_All { get { return new _I(root, "*"); } }
            }
            /// <summary>
            /// Fixed driver status names with no index method; each one is
            /// "A.PTZ.PTZDriverStatuses." plus the listed name.
            /// </summary>
            public class _PTZDriverStatuses
            {
                private readonly String root;
                internal _PTZDriverStatuses(String parentRoot) { root = String.Format("{0}PTZDriverStatuses.", parentRoot); }
                public String Driver10Status { get { return root + "Driver10Status"; } }
                public String Driver11Status { get { return root + "Driver11Status"; } }
                public String Driver12Status { get { return root + "Driver12Status"; } }
                public String Driver13Status { get { return root + "Driver13Status"; } }
                public String Driver1Status { get { return root + "Driver1Status"; } }
                public String Driver2Status { get { return root + "Driver2Status"; } }
                public String Driver3Status { get { return root + "Driver3Status"; } }
                public String Driver4Status { get { return root + "Driver4Status"; } }
                public String Driver5Status { get { return root + "Driver5Status"; } }
                public String Driver6Status { get { return root + "Driver6Status"; } }
                public String Driver7Status { get { return root + "Driver7Status"; } }
                public String Driver8Status { get { return root + "Driver8Status"; } }
                public String Driver9Status { get { return root + "Driver9Status"; } }
            }
            /// <summary>
            /// UserAdv group: letter "U" for its indexed entries.
            /// </summary>
            public class _UserAdv
            {
                private readonly String root;
                internal _UserAdv(String parentRoot) { root = String.Format("{0}UserAdv.", parentRoot); }
                public class _U
                {
                    private readonly String root;
                    internal _U(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "U";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String AFWatchdog { get { return root + "AFWatchdog"; } }
                    public String AFWatchdogInterval { get { return root + "AFWatchdogInterval"; } }
                    public String AFWatchdogTimeout { get { return root + "AFWatchdogTimeout"; } }
                    public String AdaptiveNearLimit { get { return root + "AdaptiveNearLimit"; } }
                    public String AdjustableZoomSpeedEnabled { get { return root + "AdjustableZoomSpeedEnabled"; } }
                    public String AutoCalibration { get { return root + "AutoCalibration"; } }
                    public String DeviceModVer { get { return root + "DeviceModVer"; } }
                    public String DeviceStatus { get { return root + "DeviceStatus"; } }
                    public String ImageFreeze { get { return root + "ImageFreeze"; } }
                    public String LastTestDate { get { return root + "LastTestDate"; } }
                    public String MoveSpeed { get { return root + "MoveSpeed"; } }
                    public String NadirFlip { get { return root + "NadirFlip"; } }
                    public String ZoomDriftCompensation { get { return root + "ZoomDriftCompensation"; } }
                }
                public _U U(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _U(root, index.ToString());
                }
                public _U U_All { get { return new _U(root, "*"); } }
            }
            /// <summary>
            /// UserCtlQueue group: adds "UserCtlQueue." and hands out "U"-lettered entries.
            /// </summary>
            public class _UserCtlQueue
            {
                private readonly String root;
                internal _UserCtlQueue(String parentRoot) { root = String.Format("{0}UserCtlQueue.", parentRoot); }
                /// <summary>
                /// This class has the same name as _UserAdv._U, but it is a separate nested type
                /// with different leaves; both use the letter "U".
                /// </summary>
                public class _U
                {
                    private readonly String root;
                    internal _U(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "U";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String Priority { get { return root + "Priority"; } }
                    public String TimeoutTime { get { return root + "TimeoutTime"; } }
                    public String TimeoutType { get { return root + "TimeoutType"; } }
                    public String UseCookie { get { return root + "UseCookie"; } }
                    public String UserGroup { get { return root + "UserGroup"; } }
                }
                public _U U(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _U(root, index.ToString());
                }
                public _U U_All { get { return new _U(root, "*"); } }
            }
            /// <summary>
            /// Locator group: its nested _L is distinct from _Limit._L, though both use the letter
            /// "L".
            /// </summary>
            public class _Locator
            {
                private readonly String root;
                internal _Locator(String parentRoot) { root = String.Format("{0}Locator.", parentRoot); }
                public class _L
                {
                    private readonly String root;
                    internal _L(String parentRoot, String template)
                    {
                        var pattern = template.Equals("*") ? String.Empty : "L";
                        root = String.Format("{0}{1}{2}.", parentRoot, pattern, template);
                    }
                    public String MaxZones { get { return root + "MaxZones"; } }
                }
                /// <summary>
                /// L(0).MaxZones gives "A.PTZ.Locator.L0.MaxZones".
                /// </summary>
                public _L L(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _L(root, index.ToString());
                }
                public _L L_All { get { return new _L(root, "*"); } }
            }
            /// <summary>
            /// Holds a single fixed status name under "SerDriverStatuses.".
            /// </summary>
            public class _SerDriverStatuses
            {
                private readonly String root;
                internal _SerDriverStatuses(String parentRoot) { root = String.Format("{0}SerDriverStatuses.", parentRoot); }
                public String Ser1Status { get { return root + "Ser1Status"; } }
            }
            /// <summary>
            /// Fixed major and minor names for each listed driver number; there is no index method.
            /// </summary>
            public class _PTZDriverFirmwares
            {
                private readonly String root;
                internal _PTZDriverFirmwares(String parentRoot) { root = String.Format("{0}PTZDriverFirmwares.", parentRoot); }
                public String Driver1Major { get { return root + "Driver1Major"; } }
                public String Driver1Minor { get { return root + "Driver1Minor"; } }
                public String Driver2Major { get { return root + "Driver2Major"; } }
                public String Driver2Minor { get { return root + "Driver2Minor"; } }
                public String Driver3Major { get { return root + "Driver3Major"; } }
                public String Driver3Minor { get { return root + "Driver3Minor"; } }
                public String Driver4Major { get { return root + "Driver4Major"; } }
                public String Driver4Minor { get { return root + "Driver4Minor"; } }
            }
            /// <summary>
            /// Driver names here are leaves, not groups, so none of them end in a dot.
            /// </summary>
            public class _PTZDrivers
            {
                private readonly String root;
                internal _PTZDrivers(String parentRoot) { root = String.Format("{0}PTZDrivers.", parentRoot); }
                /// <summary>
                /// Builds a leaf directly: Driver(3) gives "A.PTZ.PTZDrivers.Driver3", with no
                /// trailing dot and nothing further appended.
                /// </summary>
                public String Driver(Int32 index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return root + String.Format("Driver{0}", index.ToString());
                }
                /// <summary>
                /// Returns the group root followed by "*", as in "A.PTZ.PTZDrivers.*", with no
                /// "Driver" prefix before the star.
                /// </summary>
                public String Driver_All { get { return root + "*"; } }
                /// <summary>
                /// Fixed names; Driver2 gives the same string as Driver(2).
                /// </summary>
                public String Driver2 { get { return root + "Driver2"; } }
                public String Driver3 { get { return root + "Driver3"; } }
                public String Driver4 { get { return root + "Driver4"; } }
                public String DriverNone { get { return root + "DriverNone"; } }
            }
            /// <summary>
            /// Fixed version names for each listed driver number; there is no index method.
            /// </summary>
            public class _PTZDriverVersions
            {
                private readonly String root;
                internal _PTZDriverVersions(String parentRoot) { root = String.Format("{0}PTZDriverVersions.", parentRoot); }
                public String Driver1Version { get { return root + "Driver1Version"; } }
                public String Driver2Version { get { return root + "Driver2Version"; } }
                public String Driver3Version { get { return root + "Driver3Version"; } }
                public String Driver4Version { get { return root + "Driver4Version"; } }
            }
            /// <summary>
            /// Same leaf names as PTZDriverFirmwares, but placed under "TargetFirmwares.", so the
            /// two sets never collide.
            /// </summary>
            public class _TargetFirmwares
            {
                private readonly String root;
                internal _TargetFirmwares(String parentRoot) { root = String.Format("{0}TargetFirmwares.", parentRoot); }
                public String Driver1Major { get { return root + "Driver1Major"; } }
                public String Driver1Minor { get { return root + "Driver1Minor"; } }
                public String Driver2Major { get { return root + "Driver2Major"; } }
                public String Driver2Minor { get { return root + "Driver2Minor"; } }
                public String Driver3Major { get { return root + "Driver3Major"; } }
                public String Driver3Minor { get { return root + "Driver3Minor"; } }
                public String Driver4Major { get { return root + "Driver4Major"; } }
                public String Driver4Minor { get { return root + "Driver4Minor"; } }
            }
            /// <summary>
            /// Top-level leaves directly under the PTZ root, such as "A.PTZ.NbrOfCameras".
            /// </summary>
            public String BoaProtPTZOperator { get { return root + "BoaProtPTZOperator"; } }
            public String CameraDefault { get { return root + "CameraDefault"; } }
            public String NbrOfCameras { get { return root + "NbrOfCameras"; } }
            public String NbrOfSerPorts { get { return root + "NbrOfSerPorts"; } }
            public String PresetNameMaxLen { get { return root + "PresetNameMaxLen"; } }
            public String ResponseEncoding { get { return root + "ResponseEncoding"; } }
            public String Warning { get { return root + "Warning"; } }
            /// <summary>
            /// Each group accessor builds a new object from this root on every call. This is cheap
            /// because each object holds only one string.
            /// </summary>
            public _Limit Limit { get { return new _Limit(root); } }
            public _Preset Preset { get { return new _Preset(root); } }
            public _Support Support { get { return new _Support(root); } }
            public _Various Various { get { return new _Various(root); } }
            public _CamPorts CamPorts { get { return new _CamPorts(root); } }
            public _ImageSource ImageSource { get { return new _ImageSource(root); } }
            public _PTZDriverStatuses PTZDriverStatuses { get { return new _PTZDriverStatuses(root); } }
            public _UserAdv UserAdv { get { return new _UserAdv(root); } }
            public _UserCtlQueue UserCtlQueue { get { return new _UserCtlQueue(root); } }
            public _Locator Locator { get { return new _Locator(root); } }
            public _SerDriverStatuses SerDriverStatuses { get { return new _SerDriverStatuses(root); } }
            public _PTZDriverFirmwares PTZDriverFirmwares { get { return new _PTZDriverFirmwares(root); } }
            public _PTZDrivers PTZDrivers { get { return new _PTZDrivers(root); } }
            public _PTZDriverVersions PTZDriverVersions { get { return new _PTZDriverVersions(root); } }
            public _TargetFirmwares TargetFirmwares { get { return new _TargetFirmwares(root); } }
        }
    }
}
