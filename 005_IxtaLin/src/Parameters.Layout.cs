/*
 * Builds dotted parameter names for the layout settings. Every getter returns this instance's root
 * prefix with a fixed setting name appended. Apart from the index checks, nothing is read, stored
 * or validated. Sub-group getters construct a fresh builder from the current root, which appends
 * its own segment plus a dot, so a name grows by one segment per level. Indexed groups add a
 * letter and the number, or a bare '*' for all entries. If the root is R, CustomLink.C(2).URL
 * gives R + 'CustomLink.C2.URL' and Trigger.T_All.Enabled gives R + 'Trigger.*.Enabled'.
 */
namespace IxtaLin
{
    using System;
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public partial class _Layout
        {
            /// <summary>
            /// The root is concatenated with no separator added, so it has to end in a dot for the
            /// result to read as a dotted name; every getter in this class relies on that.
            /// </summary>
            public string DefaultVideoFormat
            {
                get { return this.root + "DefaultVideoFormat"; }
            }
            public string EnableBasicSetup
            {
                get { return this.root + "EnableBasicSetup"; }
            }
            public string FanEnabled
            {
                get { return this.root + "FanEnabled"; }
            }
            public string H264InstallationEnabled
            {
                get { return this.root + "H264InstallationEnabled"; }
            }
            public string HeaterEnabled
            {
                get { return this.root + "HeaterEnabled"; }
            }
            public string IRIlluminationEnabled
            {
                get { return this.root + "IRIlluminationEnabled"; }
            }
            public string InstantReplayEnabled
            {
                get { return this.root + "InstantReplayEnabled"; }
            }
            public string InstantReplayTimeOffset
            {
                get { return this.root + "InstantReplayTimeOffset"; }
            }
            public string LiveViewVideo
            {
                get { return this.root + "LiveViewVideo"; }
            }
            public string ManualIRIlluminationOverride
            {
                get { return this.root + "ManualIRIlluminationOverride"; }
            }
            public string OwnHomePageEnabled
            {
                get { return this.root + "OwnHomePageEnabled"; }
            }
            public string OwnHomePagePath
            {
                get { return this.root + "OwnHomePagePath"; }
            }
            public string PlainConfigEnabled
            {
                get { return this.root + "PlainConfigEnabled"; }
            }
            public string PlayAudioClipEnabled
            {
                get { return this.root + "PlayAudioClipEnabled"; }
            }
            public string SetupLinkEnabled
            {
                get { return this.root + "SetupLinkEnabled"; }
            }
            public string ShowAMCToolbar
            {
                get { return this.root + "ShowAMCToolbar"; }
            }
            public string ShowAutoTracking
            {
                get { return this.root + "ShowAutoTracking"; }
            }
            public string ShowDefogOptionInLiveView
            {
                get { return this.root + "ShowDefogOptionInLiveView"; }
            }
            public string ShowRelCrossEnabled
            {
                get { return this.root + "ShowRelCrossEnabled"; }
            }
            public string ShowSceneProfileSelector
            {
                get { return this.root + "ShowSceneProfileSelector"; }
            }
            public string ShowVideoFormatDropDown
            {
                get { return this.root + "ShowVideoFormatDropDown"; }
            }
            public string SnapshotEnabled
            {
                get { return this.root + "SnapshotEnabled"; }
            }
            public string TemperatureUnit
            {
                get { return this.root + "TemperatureUnit"; }
            }
            public string ViewerIE
            {
                get { return this.root + "ViewerIE"; }
            }
            public string ViewerOther
            {
                get { return this.root + "ViewerOther"; }
            }
            // direct nest: [param].[subID]  =  Layout.CustomLink.C###
            public _CustomLink CustomLink
            {
                // A new _CustomLink is created on every read. It only copies the prefix, so
                // separate reads give equal strings but distinct objects, and a caller may keep
                // one instance and reuse it.
                get
                {
                    return new _CustomLink(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Layout.Trigger.T###
            public _Trigger Trigger
            {
                get
                {
                    return new _Trigger(this.root);
                }
            }
            
            /// <summary>
            /// Appends 'CustomLink.' to the parent root once, at construction. Code outside the
            /// assembly can only obtain one through the CustomLink getter, because the constructor
            /// is internal.
            /// </summary>
            public class _CustomLink
            {
                /// <summary>
                /// Read-only and ending in a dot, which lets C and C_All hand it on unchanged as
                /// the parent root of each entry.
                /// </summary>
                private readonly string root;
                internal _CustomLink(string parentRoot) { this.root = string.Format("{0}CustomLink.", parentRoot); }
                // indirect nest: [param].[subID]
                public _C C(int index)
                {
                    // The condition passed to Parameter.Requires admits zero and above. No upper
                    // bound is checked here, so C(999) still builds 'CustomLink.C999.'.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    // For a non-negative int, ToString gives plain digits: 7 becomes '7', and the
                    // segment becomes 'C7'.
                    return new _C(this.root, index.ToString());
                }

                // indirect nest: [param].[subID|*]
                public _C C_All
                {
                    get
                    {
                        // The '*' template makes the _C constructor leave out the 'C' letter. The
                        // segment is therefore '*', not 'C*', and the prefix for every link is R +
                        // 'CustomLink.*.'.
                        return new _C(this.root, "*");
                    }
                }

                public class _C
                {
                    private readonly string root;
                    /// <summary>
                    /// The format order is parent root, then the letter (empty when the template is
                    /// '*'), then the template, then a dot. With parent R + 'CustomLink.' and
                    /// template '4', the prefix is R + 'CustomLink.C4.'.
                    /// </summary>
                    internal _C(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "C", template); }

                    public string Enabled
                    {
                        get { return this.root + "Enabled"; }
                    }
                    public string Name
                    {
                        get { return this.root + "Name"; }
                    }
                    public string URL
                    {
                        get { return this.root + "URL"; }
                    }
                    public string Usage
                    {
                        get { return this.root + "Usage"; }
                    }
                }
            }
            
            /// <summary>
            /// Follows the same scheme as _CustomLink with the letter 'T'. T(0).Enabled yields R +
            /// 'Trigger.T0.Enabled'.
            /// </summary>
            public class _Trigger
            {
                private readonly string root;
                internal _Trigger(string parentRoot) { this.root = string.Format("{0}Trigger.", parentRoot); }
                // indirect nest: [param].[subID]
                public _T T(int index)
                {
                    // Only zero and above satisfy the condition. There is no maximum.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _T(this.root, index.ToString());
                }

                // indirect nest: [param].[subID|*]
                public _T T_All
                {
                    get
                    {
                        return new _T(this.root, "*");
                    }
                }

                public class _T
                {
                    private readonly string root;
                    /// <summary>
                    /// Template '*' gives R + 'Trigger.*.'. Any index n gives R + 'Trigger.Tn.'.
                    /// </summary>
                    internal _T(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "T", template); }

                    public string Enabled
                    {
                        get { return this.root + "Enabled"; }
                    }
                }
            }
        }
    }
}
